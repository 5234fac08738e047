/*
 * Sends a two-field form to a URL from a temporary GameObject and reports the result through a
 * callback. Create calls Init right after adding the component, so the form is ready before Unity
 * runs the Start coroutine. The object destroys itself once the request ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HttpUploader : MonoBehaviour {

	public delegate void OnUploadFinish (bool status);

	private string m_Url;
	private WWWForm m_Form;
	private OnUploadFinish m_Delegate;

	public static HttpUploader Create (string url, string fileName, string textData, OnUploadFinish del) {
		var go = new GameObject ();
		var uploader = go.AddComponent<HttpUploader> ();
		uploader.Init (url, fileName, textData, del);
		return uploader;
	}

	public HttpUploader Init (string url, string fileName, string textData, OnUploadFinish del) {
		m_Url = url;
		m_Form = new WWWForm ();
		m_Form.AddField ("FILE_NAME", fileName);
		m_Form.AddField ("TEXT_DATA", textData);
		m_Delegate = del;
		return this;
	}

	IEnumerator Start () {
		var www = new WWW (m_Url, m_Form);
		yield return www;
		if (m_Delegate != null) {
			// The upload counts as a success only when there is no error and the response body is
			// not empty.
			if (!string.IsNullOrEmpty (www.error) || string.IsNullOrEmpty (www.text)) {
				m_Delegate (false);
			} else {
				m_Delegate (true);
			}
		}
		Destroy (gameObject);
	}

}
