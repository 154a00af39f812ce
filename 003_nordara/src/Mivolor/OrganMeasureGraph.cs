/*
 * Holds two nine-point curves, kept in Items at index 0 and 1, and converts them to and from a
 * 144-byte form. The static patient sex, age and organ ID are shared by all callers and choose
 * which reference graph EtalonGraph loads through NSGraph, so they must be set before that
 * property is read. Each constructor copies its input into two new arrays.
 */
using System;
using System.Collections.Generic;

namespace nordara.Mivolor
{
	[Serializable]
	public class OrganMeasureGraph
	{
		protected static List<OrganMeasureGraph> __etalonList;

		protected List<double[]> __graphList = new List<double[]>();

		protected static Sex __patientSex;

		protected static byte __patientAge;

		protected static Guid __organID;

		/// <summary>
		/// Queries the database on every access. NSGraph throws if no reference row matches the
		/// current static values.
		/// </summary>
		public static OrganMeasureGraph EtalonGraph
		{
			get
			{
				NSGraph nsGraph = new NSGraph(__organID, __patientSex, __patientAge);
				return new OrganMeasureGraph(nsGraph.GraphPoints);
			}
		}

		public static Sex PatientSex
		{
			get
			{
				return __patientSex;
			}
			set
			{
				__patientSex = value;
			}
		}

		public static byte PatientAge
		{
			get
			{
				return __patientAge;
			}
			set
			{
				__patientAge = value;
			}
		}

		public static Guid OrganID
		{
			get
			{
				return __organID;
			}
			set
			{
				__organID = value;
			}
		}

		/// <summary>
		/// Returns the live list, so callers can change the stored curves.
		/// </summary>
		public List<double[]> Items
		{
			get
			{
				return __graphList;
			}
		}

		static OrganMeasureGraph()
		{
			__etalonList = new List<OrganMeasureGraph>();
		}

		public OrganMeasureGraph(double[] nGraph, double[] sGraph)
		{
			if (nGraph.Length != 9 || sGraph.Length != 9)
			{
				throw new Exception("Один или более графиков не верны");
			}
			double[] nPoints = new double[9];
			double[] sPoints = new double[9];
			nGraph.CopyTo(nPoints, 0);
			sGraph.CopyTo(sPoints, 0);
			__graphList.Add(nPoints);
			__graphList.Add(sPoints);
		}

		/// <summary>
		/// The first nine values become curve 0 and the last nine become curve 1; for example,
		/// nsGraph[12] becomes sPoints[3].
		/// </summary>
		public OrganMeasureGraph(double[] nsGraph)
		{
			if (nsGraph.Length != 18)
			{
				throw new Exception("График не верный");
			}
			double[] nPoints = new double[9];
			double[] sPoints = new double[9];
			for (int i = 0; i < 9; i++)
			{
				nPoints[i] = nsGraph[i];
				sPoints[i] = nsGraph[i + 9];
			}
			__graphList.Add(nPoints);
			__graphList.Add(sPoints);
		}

		/// <summary>
		/// Length counts all elements, so any 18-element array passes the check. The loop, however,
		/// reads [0,i] and [1,i], so any shape other than 2 by 9 throws IndexOutOfRangeException.
		/// </summary>
		public OrganMeasureGraph(double[,] nsGraph)
		{
			if (nsGraph.Length != 18)
			{
				throw new Exception("График не верный");
			}
			double[] nPoints = new double[9];
			double[] sPoints = new double[9];
			for (int i = 0; i < 9; i++)
			{
				nPoints[i] = nsGraph[0, i];
				sPoints[i] = nsGraph[1, i];
			}
			__graphList.Add(nPoints);
			__graphList.Add(sPoints);
		}

		/// <summary>
		/// Doubles at offsets 0 to 64 form curve 0 and those at offsets 72 to 136 form curve 1, the
		/// inverse of GetBytes.
		/// </summary>
		public static OrganMeasureGraph FromBytes(byte[] buffer)
		{
			if (buffer.Length != 144)
			{
				throw new Exception(ErrorList.UnknownError);
			}
			double[,] points = new double[2, 9];
			for (int i = 0; i < 9; i++)
			{
				points[0, i] = BitConverter.ToDouble(buffer, i * 8);
			}
			for (int j = 0; j < 9; j++)
			{
				points[1, j] = BitConverter.ToDouble(buffer, (j + 9) * 8);
			}
			return new OrganMeasureGraph(points);
		}

		public byte[] GetBytes()
		{
			int doubleSize = 8;
			byte[] result = new byte[18 * doubleSize];
			for (int i = 0; i < 9; i++)
			{
				BitConverter.GetBytes(__graphList[0][i]).CopyTo(result, i * doubleSize);
			}
			for (int j = 0; j < 9; j++)
			{
				BitConverter.GetBytes(__graphList[1][j]).CopyTo(result, doubleSize * 9 + j * doubleSize);
			}
			return result;
		}
	}
}
