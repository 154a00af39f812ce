/*
 * Reads a reference graph of eighteen doubles for one organ, sex and age from the application
 * database and hands out copies of it. The query matches the row whose age range covers the given
 * age, with period fixed at 1. A missing row or a blob other than 144 bytes throws. The
 * parameterless constructor leaves all eighteen points at zero.
 */
using System;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	internal class NSGraph
	{
		private const byte __PointListCount = 18;

		protected double[] __graphPoints = new double[__PointListCount];

		public double[] GraphPoints
		{
			get
			{
				// Copies point by point, so callers cannot change the stored values through the
				// returned array.
				double[] points = new double[__PointListCount];
				for (int i = 0; i < __PointListCount; i++)
				{
					points[i] = __graphPoints[i];
				}
				return points;
			}
		}

		public NSGraph()
		{
		}

		public NSGraph(Guid organID, Sex sex, byte age)
		{
			byte period = 1;
			using (FbConnection fbConnection = Db.AppDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.CommandText = "SELECT \"graph\" FROM \"OrganGraphSource\" WHERE \"organID\" = @organID and \"period\" = @period and \"sex\" = @sex and ((\"ageF\" <= @age) and (\"ageT\" >= @age))";
				fbCommand.Parameters.AddWithValue("@organID", organID);
				fbCommand.Parameters.AddWithValue("@sex", Patient.SexToByte(sex));
				fbCommand.Parameters.AddWithValue("@age", age);
				fbCommand.Parameters.AddWithValue("@period", period);
				using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
				{
					if (!fbDataReader.Read())
					{
						throw new Exception(ErrorList.NoData);
					}
					// A null buffer makes GetBytes report the blob length without copying. 144
					// bytes is eighteen 8-byte doubles, so point i starts at byte i*8; for
					// example, point 2 occupies bytes 16 to 23.
					int length = (int)fbDataReader.GetBytes(0, 0L, null, 0, 0);
					if (length != 144)
					{
						throw new Exception(ErrorList.NoData);
					}
					byte[] buffer = new byte[length];
					if (fbDataReader.GetBytes(0, 0L, buffer, 0, length) != length)
					{
						throw new Exception(ErrorList.NoData);
					}
					for (int i = 0; i < __PointListCount; i++)
					{
						__graphPoints[i] = BitConverter.ToDouble(buffer, i * 8);
					}
				}
			}
		}
	}
}
