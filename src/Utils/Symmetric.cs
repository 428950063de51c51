/*
 * Encrypts and decrypts strings with DES, returning Base64 text. Both directions first call
 * InitKey, which hashes the password with SHA-1 and fills the static key and IV arrays that the
 * next transform reads. Before encryption the plaintext is prefixed with its length as five
 * digits, and decryption reads that prefix to cut the result. On any failure the methods return an
 * empty string instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
namespace PelveVia.Utils
{
	public class Symmetric
	{
		/// <summary>
		/// Static and shared by all calls; InitKey overwrites both arrays before each encryption or
		/// decryption.
		/// </summary>
		static byte[] m_Key = new byte[8];
		static byte[] m_IV = new byte[8];

		/// <summary>
		/// With encrypt false, the input is returned unchanged.
		/// </summary>
		public static string EncryptData(string strKey, string strData, bool encrypt)
		{
			if(encrypt) {
				return EncryptData(strKey, strData);
			}
			return strData;
		}
		public static string EncryptData(string strKey, string strData)
		{
			// Input longer than 92160 characters returns an empty string, which keeps the length
			// within the five-digit prefix.
			if (strData.Length > 92160)
				return "";
			if (!InitKey(strKey))
				return "";

			//Get data...
			strData = String.Format("{0,5:00000}" + strData.Replace("{", "{{").Replace("}", "}}"), strData.Length);
			UTF8Encoding UTF8 = new UTF8Encoding();
			byte[] byteData = new byte[UTF8.GetByteCount(strData)];
			UTF8.GetBytes(strData, 0, strData.Length, byteData , 0);

			//Encrypt...
			DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
			ICryptoTransform run = DES.CreateEncryptor(m_Key, m_IV);
			// The CryptoStream reads in encrypting mode over the UTF-8 bytes, and the loop below
			// drains it in 1024-byte chunks into MS.
			CryptoStream CS = new CryptoStream(new MemoryStream(byteData), run, CryptoStreamMode.Read);
			
			//Get results...
			int ReadBytes = 0;
			byte[] ByteArray = new byte[1024];
			MemoryStream MS = new MemoryStream();

			do {
				ReadBytes = CS.Read(ByteArray, 0, 1024);
				if (ReadBytes != 0) {
					MS.Write(ByteArray, 0, ReadBytes);
				}
			}
			while(ReadBytes > 0);
			
			if (MS.Length == 0)
				return "";

			// GetBuffer can be longer than the written data, so only MS.Length bytes are encoded.
			return Convert.ToBase64String(MS.GetBuffer(), 0, (int)MS.Length);
		}

		public static string DecryptData(string strKey, string strData, bool decrypt)
		{
			if(decrypt) {
				return DecryptData(strKey, strData);
			}
			return strData;
		}

		/// <summary>
		/// Text that is not valid Base64, or any error while decrypting or parsing, gives an empty
		/// string.
		/// </summary>
		public static string DecryptData(string strKey, string strData)
		{
			if (!InitKey(strKey))
				return "";

			//Decrypt...
			DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
			ICryptoTransform FromB64 = DES.CreateDecryptor(m_Key, m_IV);
			MemoryStream MS = new MemoryStream();
			CryptoStream CS = new CryptoStream(MS, FromB64, CryptoStreamMode.Write);
			
			//Write original data to decryptor...
			byte[] ByteArray = new byte[strData.Length];
			try {
				ByteArray = Convert.FromBase64CharArray(strData.ToCharArray(), 0, strData.Length);
			}
			catch (Exception)
			{
				return "";
			}
			long pom = 0;
			long max = strData.Length;
			try
			{
				do 
				{
					CS.Write(ByteArray, 0, ByteArray.Length);
					pom = MS.Length + pom;
				}
				while (ByteArray.Length > 0 && max >= pom);
			
				//Get decrypted data...
				string strResult = new UTF8Encoding().GetString(MS.GetBuffer(), 0, (int)MS.Length);
				// The first five characters hold the original length. For "00003abc…", DataLen is
				// 3 and the result is "abc".
				int DataLen = Convert.ToInt32(strResult.Substring(0, 5));
				string strReturn =strResult.Substring(5, DataLen);

				return strReturn;
			}
			catch (Exception)
			{

				return "";
			}
		}

		/// <summary>
		/// The key is ASCII-encoded and hashed with SHA-1 into 20 bytes. Bytes 0–7 become the key
		/// and bytes 8–15 the IV, and the last four are unused. Any exception makes this return
		/// false, which the callers turn into an empty string.
		/// </summary>
		private static bool InitKey(string strKey)
		{
			try
			{
				//Transform the key by SHA1 algorithm...
				byte[] byteKey = new byte[strKey.Length];
				ASCIIEncoding ASCII = new ASCIIEncoding();
				ASCII.GetBytes(strKey, 0, strKey.Length, byteKey, 0);

				SHA1CryptoServiceProvider  sha1CSP = new SHA1CryptoServiceProvider ();
				byte[] byteArray1 = sha1CSP.ComputeHash(byteKey);

				for (int i = 0; i < 8; i++) { 
					m_Key[i] = byteArray1[i];
				}
				for (int i = 8; i < 16; i++) { 
					m_IV[i-8] = byteArray1[i];
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
