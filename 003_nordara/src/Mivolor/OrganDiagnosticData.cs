/*
 * Holds one diagnostic result for an organ: a copy of the organ, an optional two-curve graph, the
 * measured points, a date, a diagnostic type and a deletion flag. Init copies the organ and each
 * point instead of keeping the caller's objects, and passes the graph's two curves to a new
 * OrganMeasureGraph, which copies them. GetGraphByteArray and GetPointByteArray pack the graph and
 * the points into the byte layouts read by OrganMeasureGraph.FromBytes and
 * OrganMeasurePoint.FromBytes. Delete sets the deletion flag on matching rows in six user-data
 * tables.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	public class OrganDiagnosticData
	{
		public enum DiagnosticTypeEnum
		{
			OrganScan,
			Localization,
			MetaTherapy,
			DiacTherapy,
			VegetoTest
		}

		private Organ _organ;

		private OrganMeasureGraph _measureGraph;

		private List<OrganMeasurePoint> _measurePointList;

		private DateTime _date;

		public bool IsDeleted;

		public DiagnosticTypeEnum DiagnosticType;

		public Organ OrganData
		{
			get
			{
				return _organ;
			}
		}

		public OrganMeasureGraph MeasureGraph
		{
			get
			{
				return _measureGraph;
			}
		}

		public List<OrganMeasurePoint> MeasurePointList
		{
			get
			{
				return _measurePointList;
			}
		}

		public DateTime Date
		{
			get
			{
				return _date;
			}
			set
			{
				if (value != _date)
				{
					_date = value;
				}
			}
		}

		public OrganDiagnosticData(Organ organ, OrganMeasureGraph measureGraph, List<OrganMeasurePoint> measurePointList, DateTime date, bool isDeleted)
		{
			Init(organ, measureGraph, measurePointList, date, DiagnosticTypeEnum.OrganScan, isDeleted);
		}

		public OrganDiagnosticData(Organ organ, OrganMeasureGraph measureGraph, List<OrganMeasurePoint> measurePointList, DateTime date, DiagnosticTypeEnum type, bool isDeleted)
		{
			Init(organ, measureGraph, measurePointList, date, type, isDeleted);
		}

		protected void Init(Organ organ, OrganMeasureGraph measureGraph, List<OrganMeasurePoint> measurePointList, DateTime date, DiagnosticTypeEnum type, bool isDeleted)
		{
			_organ = new Organ(organ.ID, organ.GroupID, organ.Name, organ.Description, organ.ImagePath, organ.Pack);
			_date = date;
			IsDeleted = isDeleted;
			DiagnosticType = type;
			// A null graph leaves _measureGraph null, and GetGraphByteArray then throws.
			// measurePointList, by contrast, must not be null, because its Count is read.
			if (measureGraph != null)
			{
				_measureGraph = new OrganMeasureGraph(measureGraph.Items[0], measureGraph.Items[1]);
			}
			_measurePointList = new List<OrganMeasurePoint>();
			for (int i = 0; i < measurePointList.Count; i++)
			{
				_measurePointList.Add(new OrganMeasurePoint(measurePointList[i].ID, measurePointList[i].Value, measurePointList[i].Left, measurePointList[i].Top));
			}
		}

		/// <summary>
		/// Writes the first curve to bytes 0 to 71 and the second to bytes 72 to 143, matching
		/// OrganMeasureGraph.GetBytes. For example, point 3 of the second curve starts at 72 + 24 =
		/// 96.
		/// </summary>
		public byte[] GetGraphByteArray()
		{
			byte[] result = new byte[144];
			double[] nGraph = _measureGraph.Items[0];
			double[] sGraph = _measureGraph.Items[1];
			for (int i = 0; i < 9; i++)
			{
				BitConverter.GetBytes(nGraph[i]).CopyTo(result, i * 8);
				BitConverter.GetBytes(sGraph[i]).CopyTo(result, i * 8 + 72);
			}
			return result;
		}

		/// <summary>
		/// Each point takes 36 bytes: 16 for the Guid, 8 for Left, 8 for Top and 4 for the int
		/// Value, in that order. Three points therefore give 108 bytes, and an empty list gives an
		/// empty array.
		/// </summary>
		public byte[] GetPointByteArray()
		{
			int guidLength = Guid.Empty.ToByteArray().Length;
			int pointSize = guidLength + 4 + 16;
			byte[] result = new byte[_measurePointList.Count * pointSize];
			int offset = 0;
			foreach (OrganMeasurePoint measurePoint in _measurePointList)
			{
				measurePoint.ID.ToByteArray().CopyTo(result, offset);
				offset += guidLength;
				BitConverter.GetBytes(measurePoint.Left).CopyTo(result, offset);
				offset += 8;
				BitConverter.GetBytes(measurePoint.Top).CopyTo(result, offset);
				offset += 8;
				BitConverter.GetBytes(measurePoint.Value).CopyTo(result, offset);
				offset += 4;
			}
			return result;
		}

		/// <summary>
		/// Flags rows for the appointment and organ whose timestamp falls on the given calendar
		/// day; the time part is dropped on both sides of the comparison. One command is reused
		/// with new SQL but the same three parameters. The two vegetotest tables compare a column
		/// named date instead of dt.
		/// </summary>
		public static void Delete(Guid appointmentID, Guid organID, DateTime date)
		{
			using (FbConnection fbConnection = Db.UserDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.Parameters.AddWithValue("@appointmentID", appointmentID);
				fbCommand.Parameters.AddWithValue("@organID", organID);
				fbCommand.Parameters.AddWithValue("@dt", date.Date);
				fbCommand.CommandText = "UPDATE \"DiagnosticData\" SET \"deleteflag\" = 1 WHERE \"appointmentID\" = @appointmentID AND \"organID\" = @organID AND CAST(\"dt\" AS DATE) = @dt";
				fbCommand.ExecuteNonQuery();
				fbCommand.CommandText = "UPDATE \"DiacTherapyData\" SET \"deleteflag\" = 1 WHERE \"appointmentID\" = @appointmentID AND \"organID\" = @organID AND CAST(\"dt\" AS DATE) = @dt";
				fbCommand.ExecuteNonQuery();
				fbCommand.CommandText = "UPDATE \"LocalizationData\" SET \"deleteflag\" = 1 WHERE \"appointmentID\" = @appointmentID AND \"organID\" = @organID AND CAST(\"dt\" AS DATE) = @dt";
				fbCommand.ExecuteNonQuery();
				fbCommand.CommandText = "UPDATE \"MetaTherapyData\" SET \"deleteflag\" = 1 WHERE \"appointmentID\" = @appointmentID AND \"organID\" = @organID AND CAST(\"dt\" AS DATE) = @dt";
				fbCommand.ExecuteNonQuery();
				fbCommand.CommandText = "UPDATE \"vegetotest\" SET \"deleteflag\" = 1 WHERE \"appointmentID\" = @appointmentID AND \"organID\" = @organID AND CAST(\"date\" AS DATE) = @dt";
				fbCommand.ExecuteNonQuery();
				fbCommand.CommandText = "UPDATE \"vegetotestopen\" SET \"deleteflag\" = 1 WHERE \"appointmentID\" = @appointmentID AND \"organID\" = @organID AND CAST(\"date\" AS DATE) = @dt";
				fbCommand.ExecuteNonQuery();
			}
		}
	}
}
