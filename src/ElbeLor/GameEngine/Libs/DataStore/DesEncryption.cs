using System.Security.Cryptography;
using System.Text;

namespace ElbeLor.GameEngine.Libs.DataStore
{
	/// <summary>
	/// DES (CBC, PKCS7) with the game's own fixed key, for the save file.
	/// </summary>
	public class DesEncryption
	{
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("Pe1n0r0K");
		private static readonly byte[] IV = Encoding.ASCII.GetBytes("E1beL0rV");

		public byte[] Encrypt(byte[] data)
		{
			using (DES des = DES.Create()) {
				return des.CreateEncryptor(Key, IV).TransformFinalBlock(data, 0, data.Length);
			}
		}

		public byte[] Decrypt(byte[] data)
		{
			using (DES des = DES.Create()) {
				return des.CreateDecryptor(Key, IV).TransformFinalBlock(data, 0, data.Length);
			}
		}
	}
}
