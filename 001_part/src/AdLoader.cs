/*
 * Shows an ad image on the second material of this object's renderer. Start picks a per-platform
 * Ads folder and creates it if absent, then runs LoadAd. LoadAd fetches a base URL, then a list of
 * image entries from that base, saves the list as ads.txt and picks one entry at random. The
 * chosen image is read from the folder if it is cached there; otherwise it is downloaded, saved
 * into the folder and shown. A rejected name, or any failed or HTML-looking response, falls back
 * to LoadLocalImage, which shows a random .jpg already in the folder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class AdLoader: MonoBehaviour {
	/// <summary>
	/// Click URL from the chosen list entry, set by LoadAd.
	/// </summary>
	private string  adurl;
	private string  addDirectory;
	private string  separator;
	private Texture2D offTexture;
	
	// Use this for initialization
	public virtual new void Start (){
		if ((Application.platform == RuntimePlatform.OSXEditor)){
			// Drops the last seven characters of the data path, the "/Assets" suffix in the
			// editor, so Ads sits beside the Assets folder.
			addDirectory = Application.dataPath.Substring(0, (Application.dataPath.Length - 7)) + "/Ads";
			
			if ((!(Directory.Exists(addDirectory)))) {
				Directory.CreateDirectory(addDirectory);
			}
		}
		if ((Application.platform == RuntimePlatform.WindowsEditor)){
			addDirectory = Application.dataPath + "/Ads";
			
			if ((!(Directory.Exists(addDirectory)))) {
				Directory.CreateDirectory(addDirectory);
			}
		}
		// Set before LoadAd starts, because every file path there is built as folder plus this
		// plus name.
		separator = "/";
		if ((Application.platform == RuntimePlatform.OSXPlayer)){
			addDirectory = Application.dataPath + "/Ads";
			
			if ((!(Directory.Exists(addDirectory)))) {
				Directory.CreateDirectory(addDirectory);
			}
		}
		if ((Application.platform == RuntimePlatform.IPhonePlayer)){
			addDirectory = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Documents") + "/Motorbike/Ads";
			
			if ((!(Directory.Exists(addDirectory)))) {
				Directory.CreateDirectory(addDirectory);
			}
		}
		if ((Application.platform == RuntimePlatform.WindowsPlayer)){
			addDirectory = Application.dataPath + "/Ads";
			
			if ((!(Directory.Exists(addDirectory)))) {
				Directory.CreateDirectory(addDirectory);
				// The Hidden attribute is added only to a newly created folder in the Windows
				// player.
				File.SetAttributes(addDirectory, (File.GetAttributes(addDirectory) | FileAttributes.Hidden));
			}
		}
		if ((Application.platform == RuntimePlatform.Android)){
			addDirectory = Application.persistentDataPath + "/Ads";
			
			if ((!(Directory.Exists(addDirectory)))) {
				Directory.CreateDirectory(addDirectory);
			}
		}
		StartCoroutine(LoadAd());
	}
	
	public virtual new IEnumerator LoadAd (){
		WWW adsUrlRequest = new WWW("http://ads.example/Motorbike/Ads/adsurl.txt");
		string baseUrl = (null as string);
		yield return adsUrlRequest;
		
		// A response containing "</" is taken as an HTML error page rather than the expected text,
		// so it counts as a failure just like a transport error.
		if ((!(string.IsNullOrEmpty(adsUrlRequest.error))) || (adsUrlRequest.text.Contains("</"))) {
			StartCoroutine(LoadLocalImage());
		}
		else {
			baseUrl = adsUrlRequest.text;
			// The first response is used verbatim as a prefix for both the list name and, later,
			// the image name.
			adsUrlRequest = new WWW((baseUrl + "adsouya.txt"));
			yield return adsUrlRequest;
			
			if ((!(string.IsNullOrEmpty(adsUrlRequest.error))) || (adsUrlRequest.text.Contains("</"))) {
				StartCoroutine(LoadLocalImage());
			}
			else {
				if ((Application.platform != RuntimePlatform.OSXDashboardPlayer)){
					File.WriteAllBytes(((addDirectory + separator) + "ads.txt"), adsUrlRequest.bytes);
				}
				string adsUrlText = adsUrlRequest.text;
				// Each line must read "imageFileName|clickUrl"; empty lines are skipped. A line
				// without '|' makes the index 1 lookup below throw, which ends this coroutine.
				string[] adLines = adsUrlText.Split(new char[] {(char)("\n")[0]}, System.StringSplitOptions.RemoveEmptyEntries);
				// Integer Random.Range excludes the upper bound, so with 3 lines the index is 0, 1
				// or 2.
				string selectedLine = adLines[UnityEngine.Random.Range(0, (adLines).Length)];
				string[] selectedParts = selectedLine.Split((char)("|")[0]);
				string imageFileName = selectedParts[0];
				this.adurl = selectedParts[1];
				
				// Names come from the downloaded list, so one such as "../x.jpg" is rejected here
				// before it can read or write outside the Ads folder.
				if (!IsInsideAdDirectory(imageFileName)) {
					StartCoroutine(LoadLocalImage());
				}
				else if ((File.Exists(((addDirectory + separator) + imageFileName)))) {
					WWW localImageRequest = new WWW(((("file://" + addDirectory + separator) + imageFileName)));
					yield return localImageRequest;
					
					if ((string.IsNullOrEmpty(localImageRequest.error))) {
						GetComponent<Renderer>().materials[1].mainTexture = localImageRequest.texture;
					}
				}
				else {
					WWW remoteImageRequest = new WWW((baseUrl + imageFileName));
					yield return remoteImageRequest;
					
					// A reply with a head tag is an HTML page, not image bytes. On success the
					// bytes are cached, so a later run that picks the same entry takes the local
					// branch above.
					if ((string.IsNullOrEmpty(remoteImageRequest.error)) && (!(remoteImageRequest.text.Contains("<HEAD>")|| remoteImageRequest.text.Contains("<head>")))) {
						File.WriteAllBytes(((addDirectory + separator) + imageFileName), remoteImageRequest.bytes);
						GetComponent<Renderer>().materials[1].mainTexture = remoteImageRequest.texture;
					}
					else {
						StartCoroutine(LoadLocalImage());
					}
				}
			}
		}
	}
	
	private bool IsInsideAdDirectory (string fileName){
		try {
			// Both paths are normalized with GetFullPath, and a trailing separator is forced on
			// the base so a sibling folder such as "Ads2" fails the prefix test.
			string basePath = Path.GetFullPath(addDirectory + separator);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
				basePath += Path.DirectorySeparatorChar;
			}
			string fullPath = Path.GetFullPath((addDirectory + separator) + fileName);
			// The length must exceed the base so the folder itself is rejected; an exception from
			// bad path characters also yields false.
			return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
		}
		catch (System.Exception) {
			return false;
		}
	}
	
	public virtual new IEnumerator LoadLocalImage (){
		// With no .jpg files in the folder nothing is shown and the material keeps its current
		// texture.
		string[] imageFiles = System.IO.Directory.GetFiles(addDirectory, "*.jpg");
		
		if (imageFiles.Length >= 1) {
			for (int index=0;(index < imageFiles.Length);index++) {
				// Backslashes become slashes so the last '/' marks where the bare file name
				// starts; that name is then rejoined with the folder.
				imageFiles[index] = imageFiles[index].Replace("\\", "/");
				imageFiles[index] = imageFiles[index].Substring((imageFiles[index].LastIndexOf("/") + 1));
			}
			string selectedImage = imageFiles[UnityEngine.Random.Range(0, (imageFiles).Length)];
			
			if ((File.Exists(((addDirectory + separator) + selectedImage)))) {
				WWW imageRequest = new WWW(((("file://" + addDirectory + separator) + selectedImage)));
				yield return imageRequest;
				
				if ((string.IsNullOrEmpty(imageRequest.error))) {
					GetComponent<Renderer>().materials[1].mainTexture = imageRequest.texture;
				}
			}
		}
	}
}
