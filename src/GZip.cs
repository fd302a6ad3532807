// 	CLASS		:	GZip
//	DESCRIPTION	:	It controls the GZip
using System;
using System.IO.Compression;

using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps an Android Java plugin for gzip compression and decompression; it creates the plugin class
/// on first use.
/// </summary>
public class GZip : IDisposable {
	
	[DllImport("__Internal")]
	private static extern string _Compress (string raw);
	
	[DllImport("__Internal")]
	private static extern string _DecompressBase64 (string gzip);
	
	static AndroidJavaClass m_pluginGZAndroidJavaClass;
	
	/// <summary>
	/// Looks up the UnityPlayer class and attaches the calling thread to the Java VM before the
	/// plugin class is created.
	/// </summary>
	public static void InitializeAndroidGZip()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.Dispose();
		
		AndroidJNI.AttachCurrentThread();
		
		m_pluginGZAndroidJavaClass  = new AndroidJavaClass("com.ZaldaLia.cipher.GZPluginAndroid");
	}

	/// <summary>
	/// The returned string comes straight from the Java side.
	/// </summary>
	public static string Compress(string raw) {
		string result = null;
		
		if(m_pluginGZAndroidJavaClass == null)
		{
			InitializeAndroidGZip();
		}
		
		result = m_pluginGZAndroidJavaClass.CallStatic< string >("GZcompress", new object[]{raw});
		
		return result;
	}
	
	public static string DecompressBase64(string gzip) {
		
		string result = null;
		
		
		if(m_pluginGZAndroidJavaClass == null)
		{
			InitializeAndroidGZip();
		}
		
		result = m_pluginGZAndroidJavaClass.CallStatic<string>("GZdecompress",new object[]{gzip});
		
		return result;
	}

	public void Dispose() {

	}
}
