using UnityEngine;
using System.Diagnostics;

[System.Serializable]
public class Shell : MonoBehaviour {
	
	public static Process shellp (string filename, string arguments)
	{
	    Process p = new Process();
	
	    p.StartInfo.Arguments = arguments;
	    p.StartInfo.CreateNoWindow = true;
	    // Redirecting the streams requires shell execute to be off.
	    p.StartInfo.UseShellExecute = false;
	    p.StartInfo.RedirectStandardOutput = true;
	    p.StartInfo.RedirectStandardInput = true;
	    p.StartInfo.RedirectStandardError = true;
	
	    p.StartInfo.FileName = filename;
	
	    p.Start ();
	    return p;
	}
	
	public static string shell (string filename, string arguments)
	{
	    Process p = shellp(filename, arguments);
	    // The error stream is drained in the background and output is read to the end before
	    // waiting, because waiting first can block once the child fills a redirected pipe.
	    p.BeginErrorReadLine ();
	    string s = p.StandardOutput.ReadToEnd ();
	    p.WaitForExit ();
	    p.Dispose ();
	    return s;
	}

}

[System.Serializable]
public class VideoControl : MonoBehaviour {
	
	private bool saving = false;
	private bool movieStarted = false;
	[System.NonSerialized]
	public static bool saveVideo = false;
	
	public MonoBehaviour macPlugin;
	
	public void Start (){
		movieStarted = false;
		saveVideo = false;
		
		// The plugin is enabled only in the macOS player; elsewhere it keeps its inspector state.
		if (UnityEngine.Application.platform == RuntimePlatform.OSXPlayer){
			macPlugin.enabled = true;
		}
	}
	
	// The movie starts with the replay; once the replay has ended, GameGUI marks the video saved in
	// that frame's OnGUI, and saving ends in the next frame. The capture is the Mac plug-in's.
	public void Update (){
		if (saveVideo && !movieStarted){
			movieStarted = true;
			saving = true;
		}
		else if (saving && Recorder.Instance.IsPlaybackEnded){
			saving = false;
		}
		else if (movieStarted && !saving){
			movieStarted = false;
			saveVideo = false;
		}
	}

}
