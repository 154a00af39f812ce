/*
 * Stores one measured point with an ID, an integer value and left and top coordinates. The class
 * also decodes a list of such points from bytes and reduces a list to a single score.
 */
using System;
using System.Collections.Generic;

namespace nordara.Mivolor
{
	[Serializable]
	public class OrganMeasurePoint
	{
		protected Guid __id;

		protected int __value;

		protected double __x;

		protected double __y;

		public Guid ID
		{
			get
			{
				return __id;
			}
			set
			{
				__id = value;
			}
		}

		public double Left
		{
			get
			{
				return __x;
			}
			set
			{
				__x = value;
			}
		}

		public double Top
		{
			get
			{
				return __y;
			}
			set
			{
				__y = value;
			}
		}

		public int Value
		{
			get
			{
				return __value;
			}
			set
			{
				__value = value;
			}
		}

		public OrganMeasurePoint(Guid id, int value, double left, double top)
		{
			__id = id;
			__value = value;
			__x = left;
			__y = top;
		}

		public static List<OrganMeasurePoint> FromBytes(byte[] buffer)
		{
			List<OrganMeasurePoint> list = new List<OrganMeasurePoint>();
			int offset = 0;
			int guidLength = Guid.Empty.ToByteArray().Length;
			int pointSize = guidLength + 4 + 16;
			// Reads 36-byte records (Guid, Left, Top, Value) until fewer than 36 bytes remain.
			// Leftover trailing bytes are ignored, and an empty buffer gives an empty list.
			while (offset + pointSize <= buffer.Length)
			{
				byte[] guidBytes = new byte[guidLength];
				for (int i = 0; i < guidLength; i++)
				{
					guidBytes[i] = buffer[offset++];
				}
				Guid id = new Guid(guidBytes);
				double left = BitConverter.ToDouble(buffer, offset);
				offset += 8;
				double top = BitConverter.ToDouble(buffer, offset);
				offset += 8;
				int value = BitConverter.ToInt32(buffer, offset);
				offset += 4;
				list.Add(new OrganMeasurePoint(id, value, left, top));
			}
			return list;
		}

		/// <summary>
		/// Folds the values into a running average in which each new value weighs one half, so
		/// later points count more: values 2, 4 and 6 give (2+4)/2 = 3, then (3+6)/2 = 4.5. It also
		/// records whether any value equals 6. The result is 0, 6 or 12, stepping up one band when
		/// a 6 was seen.
		/// </summary>
		public static int GetPointValueDx(List<OrganMeasurePoint> plist)
		{
			bool hasMaxValue = false;
			double average = 0.0;
			if (plist.Count > 0)
			{
				average = plist[0].__value;
				hasMaxValue = plist[0].__value == 6;
				for (int i = 1; i < plist.Count; i++)
				{
					average = (average + plist[i].__value) / 2.0;
					hasMaxValue = ((plist[i].__value == 6) | hasMaxValue);
				}
			}
			if (average <= 0.0)
			{
				return 0;
			}
			if (average >= 1.0 && average < 3.0)
			{
				if (!hasMaxValue)
				{
					return 0;
				}
				return 6;
			}
			if (average >= 3.0 && average < 5.0)
			{
				if (!hasMaxValue)
				{
					return 6;
				}
				return 12;
			}
			if (average >= 5.0)
			{
				return 12;
			}
			// Averages strictly between 0 and 1 reach this line and give 0.
			return 0;
		}
	}
}
