using System; using System.IO; using System.Globalization; using System.Collections.Generic; using System.Collections; 

namespace pelvebex.v4
{
	/// <summary>
	/// Abstraction over the encrypted device command channel; callers open the device before
	/// sending commands and close it when finished.
	/// </summary>
	public interface IMivolorDevice
	{
		void Initialize();
		// setup AES encription key
		byte SetAesKey(byte[] salt);

		// hardware commands
		void Open();
		void Close();
		void InitMivolor();
		void FinishMivolor();
		/// <summary>
		/// When isEncrypted is true, data is sent under the key set by SetAesKey.
		/// </summary>
		void SendCommand(byte cmd, byte[] data, bool isEncrypted = false);
		Packet ReadCommand();
		Packet ProcessCommand(byte cmd, byte[] data, bool isEncrypted = false);
		string GetSerial();
		void GetStatus(ref bool Active, ref bool Blocked);
		Version GetPrototypeVersion();
		byte WriteMeasureCommand();
		HPCheckInfo GetHPInfo();
	};
}
