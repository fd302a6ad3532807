// Stand-in for the game's Android gzip plug-in (Java class com.ZaldaLia.cipher.GZPluginAndroid), done in
// C#: GZcompress gzips a UTF-8 string and gives it in Base64; GZdecompress undoes that.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace com.ZaldaLia.cipher
{
	public static class GZPluginAndroid
	{
		public static string GZcompress(string raw)
		{
			MemoryStream output = new MemoryStream();
			using (GZipStream gz = new GZipStream(output, CompressionMode.Compress))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(raw);
				gz.Write(bytes, 0, bytes.Length);
			}
			return Convert.ToBase64String(output.ToArray());
		}

		public static string GZdecompress(string base64)
		{
			using (GZipStream gz = new GZipStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress))
			using (StreamReader reader = new StreamReader(gz, Encoding.UTF8))
				return reader.ReadToEnd();
		}
	}
}
