/*
 * Describes a point on an organ picture by an ID, a state byte, and X and Y positions stored as
 * fractions of the picture's size, and converts those positions to pixel offsets. Equality and
 * hashing go by ID alone.
 */
using System;

namespace nordara.Mivolor
{
	[Serializable]
	public class OrganViewPoint : ICloneable
	{
		protected Guid __id;

		protected byte __state;

		protected double __xPos;

		protected double __yPos;

		public bool m_flag;

		public Guid ID
		{
			get
			{
				return __id;
			}
			set
			{
				if (__id != value)
				{
					__id = value;
				}
			}
		}

		public byte State
		{
			get
			{
				return __state;
			}
			set
			{
				if (__state != value)
				{
					// States above 6 are replaced by 3; for example, setting 9 stores 3.
					__state = ((value <= 6) ? value : ((byte)3));
				}
			}
		}

		public double XPos
		{
			get
			{
				return __xPos;
			}
			set
			{
				// Positions outside 0 to 1 throw OverflowException here. The constructors do not
				// apply this check.
				if (value < 0.0 || value > 1.0)
				{
					throw new OverflowException();
				}
				if (__xPos != value)
				{
					__xPos = value;
				}
			}
		}

		public double YPos
		{
			get
			{
				return __yPos;
			}
			set
			{
				if (value < 0.0 || value > 1.0)
				{
					throw new OverflowException();
				}
				if (__yPos != value)
				{
					__yPos = value;
				}
			}
		}

		public OrganViewPoint()
		{
			__id = Guid.NewGuid();
			__state = 0;
			__xPos = 0.0;
			__yPos = 0.0;
			m_flag = false;
		}

		public OrganViewPoint(Guid id, byte state, double xPos, double yPos)
		{
			__id = id;
			__state = state;
			__xPos = xPos;
			__yPos = yPos;
			m_flag = false;
		}

		public int GetPointLeft(int ownerWidth)
		{
			if (ownerWidth <= 0)
			{
				throw new Exception(ErrorList.UnknownError);
			}
			// The cast truncates toward zero; for example, width 250 and XPos 0.5 give 125.
			return (int)(ownerWidth * __xPos);
		}

		public int GetPointTop(int ownerHeight)
		{
			if (ownerHeight <= 0)
			{
				throw new Exception(ErrorList.UnknownError);
			}
			return (int)(ownerHeight * __yPos);
		}

		/// <summary>
		/// The copy keeps the ID, state and position, but m_flag is left false.
		/// </summary>
		public object Clone()
		{
			return new OrganViewPoint
			{
				__id = __id,
				__state = __state,
				__xPos = __xPos,
				__yPos = __yPos
			};
		}

		/// <summary>
		/// Equality and the hash code both go by ID.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is OrganViewPoint))
			{
				return false;
			}
			return ID == ((OrganViewPoint)obj).ID;
		}

		public override int GetHashCode()
		{
			return ID.GetHashCode();
		}
	}
}
