using System;
using System.Security.Cryptography;
using System.Text;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	/// <summary>
	/// An application user: a row of "User". "pass" holds the lower-case hex MD5 digest of the
	/// UTF-8 password, as Program.CheckAdminCredentials expects.
	/// </summary>
	public class User
	{
		public static readonly Guid ADMINID = new Guid("d716ab6b-3cd1-4363-8416-c17bc103d597");

		/// <summary>
		/// The signed-in user; null before login.
		/// </summary>
		public static User Current { get; set; }

		private readonly Guid _id;

		public Guid ID { get { return _id; } }
		public string Name { get; set; }
		public bool IsActive { get; set; }
		public bool IsAdmin { get { return _id == ADMINID; } }
		/// <summary>
		/// Signed in with the master password (the admin's) rather than the account's own.
		/// </summary>
		public bool IsMasterUser { get; set; }

		public User(Guid id, string name, bool isActive)
		{
			_id = id;
			Name = name;
			IsActive = isActive;
		}

		private static string Hash(string password)
		{
			using (MD5 md5 = MD5.Create())
			{
				StringBuilder sb = new StringBuilder();
				foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(password)))
					sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}

		/// <summary>
		/// The master password is the admin's password; it opens every account. An admin with no
		/// password set has none.
		/// </summary>
		public static bool IsMasterPassword(string password)
		{
			using (FbConnection connection = Db.UserDataConnection)
			{
				FbCommand command = connection.CreateCommand();
				command.CommandText = "SELECT LOWER(\"pass\") FROM \"User\" WHERE \"id\"=@id";
				command.Parameters.AddWithValue("@id", ADMINID);
				string adminPass = command.ExecuteScalar() as string;
				return !string.IsNullOrEmpty(adminPass) && adminPass.Trim() == Hash(password);
			}
		}

		/// <summary>
		/// Null when the login is unknown or the password matches neither the account's nor the
		/// master password. Inactive users are returned; the caller checks IsActive.
		/// </summary>
		public static User Authenticate(string login, string password)
		{
			User user = null;
			string pass;
			using (FbConnection connection = Db.UserDataConnection)
			{
				FbCommand command = connection.CreateCommand();
				command.CommandText = "SELECT \"id\", \"name\", \"active\", LOWER(\"pass\") FROM \"User\" WHERE \"name\"=@name";
				command.Parameters.AddWithValue("@name", login);
				using (FbDataReader reader = command.ExecuteReader())
				{
					if (!reader.Read())
						return null;
					user = new User(reader.GetGuid(0), reader.GetString(1), reader.GetByte(2) == 1);
					pass = reader.GetString(3).Trim();
				}
			}
			if (pass.Length > 0 && pass == Hash(password))
				return user;
			if (IsMasterPassword(password))
			{
				user.IsMasterUser = true;
				return user;
			}
			return null;
		}

		public static bool IsExist(Guid id)
		{
			using (FbConnection connection = Db.UserDataConnection)
			{
				FbCommand command = connection.CreateCommand();
				command.CommandText = "SELECT COUNT(*) FROM \"User\" WHERE \"id\"=@id";
				command.Parameters.AddWithValue("@id", id);
				return Convert.ToInt32(command.ExecuteScalar()) > 0;
			}
		}

		/// <summary>
		/// Throws when the name is taken (unique "name").
		/// </summary>
		public static void Create(string name, string password, bool active)
		{
			Create(Guid.NewGuid(), name, password, active);
		}

		public static void Create(Guid id, string name, string password, bool active)
		{
			using (FbConnection connection = Db.UserDataConnection)
			{
				FbCommand command = connection.CreateCommand();
				command.CommandText = "INSERT INTO \"User\" (\"id\", \"name\", \"pass\", \"active\") VALUES (@id, @name, @pass, @active)";
				command.Parameters.AddWithValue("@id", id);
				command.Parameters.AddWithValue("@name", name);
				command.Parameters.AddWithValue("@pass", Hash(password));
				command.Parameters.AddWithValue("@active", active ? 1 : 0);
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// An empty password keeps the stored one.
		/// </summary>
		public static void Update(Guid id, string name, string password, bool active)
		{
			using (FbConnection connection = Db.UserDataConnection)
			{
				FbCommand command = connection.CreateCommand();
				command.CommandText = string.IsNullOrEmpty(password)
					? "UPDATE \"User\" SET \"name\"=@name, \"active\"=@active WHERE \"id\"=@id"
					: "UPDATE \"User\" SET \"name\"=@name, \"active\"=@active, \"pass\"=@pass WHERE \"id\"=@id";
				command.Parameters.AddWithValue("@id", id);
				command.Parameters.AddWithValue("@name", name);
				command.Parameters.AddWithValue("@active", active ? 1 : 0);
				if (!string.IsNullOrEmpty(password))
					command.Parameters.AddWithValue("@pass", Hash(password));
				command.ExecuteNonQuery();
			}
		}

		public static void Delete(Guid id)
		{
			using (FbConnection connection = Db.UserDataConnection)
			{
				FbCommand command = connection.CreateCommand();
				command.CommandText = "DELETE FROM \"User\" WHERE \"id\"=@id";
				command.Parameters.AddWithValue("@id", id);
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// True when the user has a "UserInfo" row; email then receives its e-mail.
		/// </summary>
		public bool GetRegistryInfo(ref string email)
		{
			using (FbConnection connection = Db.UserDataConnection)
			{
				FbCommand command = connection.CreateCommand();
				command.CommandText = "SELECT \"email\" FROM \"UserInfo\" WHERE \"userID\"=@id";
				command.Parameters.AddWithValue("@id", _id);
				using (FbDataReader reader = command.ExecuteReader())
				{
					if (!reader.Read())
						return false;
					email = reader.IsDBNull(0) ? string.Empty : reader.GetString(0);
					return true;
				}
			}
		}
	}
}
