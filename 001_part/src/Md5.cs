using System.Security.Cryptography;
using System.Text;

// The lowercase hex MD5 of a string's UTF-8 bytes, for the Hash parameter of the web requests.
public class Md5 {

	public static string Md5Sum(string strToEncrypt) {
		byte[] hashBytes;
		using (MD5 md5 = MD5.Create()) {
			hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
		}
		StringBuilder hashString = new StringBuilder(hashBytes.Length * 2);
		for (int i = 0; i < hashBytes.Length; i++) {
			hashString.Append(hashBytes[i].ToString("x2"));
		}
		return hashString.ToString();
	}
}
