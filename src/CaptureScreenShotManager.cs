using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

public class CaptureScreenShotManager : SMonoBehaviour<CaptureScreenShotManager>
{

    private const string temporaryScreenshotFilename = "src.png";
	public GameObject CSButton;
	private bool isSave = false;

	#if UNITY_IPHONE && !UNITY_EDITOR
	[DllImport("__Internal")]
	private static extern void _PlaySystemShutterSound();
	[DllImport("__Internal")]
	private static extern void _WriteImageToAlbum(string path);
	#endif

    // スクリーンショットを撮影し、端末のアルバムようのフォルダに保存する
    public void CaptureScreenShot()
    {
		Debug.Log ("CaptureScreenShot ()");

		//画像を保存
		StartCoroutine (AndroidCaptureScreenShot ());
    }

	private IEnumerator AndroidCaptureScreenShot(){
		Application.CaptureScreenshot("/Img/src.png");
		yield return 0;
		StartCoroutine(ScanMedia(temporaryScreenshotFilename));
	}

    private IEnumerator ScanMedia(string fileName)
    {
		//ファイル書き込み待ち
        // Android で有効な処理
        using (var jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
			using (var joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (var joContext = joActivity.Call<AndroidJavaObject>("getApplicationContext"))
                {
                    using (var jcMediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
                    {
                        using (var jcEnvironment = new AndroidJavaClass("android.os.Environment"))
                        {
                            using (var joExDirectory = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                            {
								string path = Application.persistentDataPath + "/Img/" + fileName;
								Debug.Log("search path : " + path);
								//パスを元に端末内部の画像に対してスキャンを行う
								jcMediaScannerConnection.CallStatic("scanFile", joContext, new string[] { path }, new string[] { "image/png" }, null);
								while (!isSave) {
									yield return new WaitForSeconds(1f);
									isSave = true;
								}
								var param = new string[]{ "シェアしてブースト！", "SNSにシェアすると\n1分間コミットスピードが\n2倍にアップする\n高タンパク餌がもらえる！", string.Empty, "screenshot" };
								PopupInit.Instance.OnPopupUpdate(param,fileName,CSButton);
                            }
                        }
                    }
                }
            }
        }
		isSave = false;
    }

	void ShareScreenShot(){
		var param = new string[]{ "シェアしてブースト！", "SNSにシェアすると\n1分間コミットスピードが\n2倍にアップできる\n高タンパク餌がもらえる！", string.Empty, "screenshot" };
		PopupInit.Instance.OnPopupUpdate(param,temporaryScreenshotFilename,CSButton);
	}

    private string TemporaryScreenshotPath()
    {
		return string.Empty;
    }

    private IEnumerator WaitUntilFinishedWriting(System.Action callback)
    {
        while (!File.Exists(TemporaryScreenshotPath()))
        {
            Debug.Log(">>>>> Temporary Screenshot have not been written yet.");
            yield return null;
        }
        Debug.Log(">>>> Temporary Screenshot have been Written.");
        callback();
    }
}
