using DG.Tweening;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a picture into the Image or SpriteRenderer on this object. The count of running loads is
/// shared across all instances.
/// </summary>
public class DGPicture : MonoBehaviour
{
	//
	// Inspector

	public GameObject indicator;
	public IndicatorType indicatorType;
	public enum IndicatorType
	{
		Rotate,
	}

	//
	// Fields

	private static int loadingCount = 0;
	private Texture2D _texture;
	private Sprite _sprite;
	private Action _callback;
	private Action _loadFunction;
	private bool isLoading;
	private int maxLoading;

	//
	// MonoBehaviour

	void Awake()
	{
		// for low-memory devices this is set to 5
		maxLoading = DGNative.IsLowMemory() ? 5 : 8;
	}

	/// <summary>
	/// Runs a load deferred by SetPicture while the object was inactive, or one that deactivation cancelled.
	/// </summary>
	void OnEnable()
	{
		if (_loadFunction != null)
			_loadFunction();
	}

	/// <summary>
	/// Deactivating the object stops its coroutines, so the shared count and spinner are released
	/// here instead of at the end of LoadTexture.
	/// </summary>
	void OnDisable()
	{
		if (isLoading)
			CancelLoad();
	}

	//
	// Method

	/// <summary>
	/// Set the url for the cover picture
	/// </summary>
	public void SetPicture(ImageType type, string url, Action callback = null)
	{
		if (string.IsNullOrEmpty(url))
			return;

		_callback = callback;

		StartIndicator();

		// Coroutines cannot start on an inactive object, so the load waits for OnEnable; a load
		// that deactivation cancels runs again from there too.
		_loadFunction = () =>
		{
			StartCoroutine(LoadTexture(type, url, gameObject, _texture));
		};

		if (gameObject.activeInHierarchy)
			_loadFunction();
	}

	/// <summary>
	/// if is loading cartoon texture for anu reason deactivate game object this method call for interupt this
	/// </summary>
	public void CancelLoad()
	{
		isLoading = false;
		loadingCount--;
		DestroyIndicator();
	}

	/// <summary>
	/// check file in local memory if dose not exists download and save file then load texture.
	/// </summary>
	IEnumerator LoadTexture(ImageType type, string url, GameObject obj, Texture2D texture)
	{
		while (loadingCount >= maxLoading && !isLoading)
			yield return new WaitForSeconds(0.1f);

		isLoading = true;
		loadingCount++;

		string justFilename = Path.GetFileName(url);
		string localPath = string.Format("{0}/{1}", Application.persistentDataPath, justFilename);
		// Drops the query string, so "…/img.png?v=2" caches as persistentDataPath/img.png.
		localPath = localPath.Split('?')[0];
		url = url.Replace("\\", string.Empty);

		// Check if the image was saved locally
		// If its saved, load the local image
		// If its not saved, load over the network and save it locally
		bool isLocal = File.Exists(localPath);
		WWW www;
		// WebGL never uses the local cache and always downloads.
		if (isLocal && Application.platform != RuntimePlatform.WebGLPlayer)
			www = new WWW(string.Format("file://{0}", localPath));
		else
			www = new WWW(url);
		
		yield return www;
		if (www.error != null)
		{
			Debug.LogError(www.error);
		}
		else
		{
			// An 8x8 texture is treated as unreadable image data; it is neither cached nor shown.
			// Each read of www.texture makes a new texture, so the one read for the check is released.
			Texture2D probe = www.texture;
			bool unsupported = probe.width == 8 && probe.height == 8;
			Destroy(probe);
			if (unsupported)
			{
				Debug.Log("unsupported file");
			}
			else
			{
				if (!isLocal && Application.platform != RuntimePlatform.WebGLPlayer)
				{
					File.WriteAllBytes(localPath, www.bytes);
				}

				yield return new WaitForEndOfFrame();

				// The previous load's picture is released before it is replaced.
				if (_texture != null)
				{
					Destroy(_sprite);
					Destroy(_texture);
				}

				// The 4x4 size is replaced by LoadImageIntoTexture.
				texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				_texture = texture;
				www.LoadImageIntoTexture(texture);
				Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 1f);
				_sprite = sprite;

				if (type == ImageType.Image)
					obj.GetComponent<Image>().sprite = sprite;
				else if (type == ImageType.Sprite2D)
					obj.GetComponent<SpriteRenderer>().sprite = sprite;
			}
		}
		// The indicator is destroyed, not hidden, so later loads on this object show no spinner.
		DestroyIndicator();
		loadingCount--;

		isLoading = false;

		if (_callback != null)
		{
			_callback();
			_callback = null;
		}

		if (_loadFunction != null)
			_loadFunction = null;
	}

	//
	// indicator

	void StartIndicator()
	{
		if (indicator != null)
		{
			indicator.SetActive(true);
			if (indicatorType == IndicatorType.Rotate)
				indicator.transform.DOLocalRotate(new Vector3(0, 0, -360), 1f, RotateMode.Fast).SetRelative().SetLoops(-1, LoopType.Incremental);
		}
	}

	void DestroyIndicator()
	{
		if (indicator != null)
			Destroy(indicator);
	}
}
