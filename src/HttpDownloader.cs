/*
 * Posts a file name to a URL and reports the response once through a callback. The work happens on
 * a temporary object that destroys itself afterward. Create builds that object and stores the
 * request data, and Unity then runs the coroutine Start, which sends the request.
 */
using UnityEngine;
using System.Collections;

public class HttpDownloader : MonoBehaviour
{
	public delegate void OnDownloadFinish(bool status, string data, string fileName);

	private string					m_FileName;
	private string					m_Url;
	private WWWForm					m_Form;
	private OnDownloadFinish		m_Delegate;


	//----------------------------------------------------
	public static HttpDownloader Create(string url, string fileName, OnDownloadFinish del)
	{
		GameObject obj = new GameObject("HttpDownloader");
		HttpDownloader hdl = obj.AddComponent<HttpDownloader>();
		hdl.Init(url, fileName, del);

		return hdl;
	}


	//----------------------------------------------------
	public HttpDownloader Init(string url, string fileName, OnDownloadFinish del)
	{
		m_FileName = fileName;
		m_Url = url;
		m_Form = new WWWForm();
		// Sending a form makes the request a POST, with the file name in the FILE_NAME field.
		m_Form.AddField("FILE_NAME", fileName);
		m_Delegate = del;

		return this;
	}

	//----------------------------------------------------
	IEnumerator Start()
	{
		WWW w = new WWW(m_Url, m_Form);
		yield return w;

		if (m_Delegate != null)
		{
			// An empty body also counts as failure, so the callback can receive false with an
			// empty error text.
			if (!string.IsNullOrEmpty(w.error) || string.IsNullOrEmpty(w.text))
			{
				m_Delegate.Invoke(false, w.error, m_FileName);
			} else {
				m_Delegate.Invoke(true, w.text, m_FileName);
			}
		}

		Destroy(gameObject);
	}

}
