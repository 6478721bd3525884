/*
 * Holds one loading-image record, filling its four read-only fields from the keys purpose,
 * loadingScreenId, displayImg and memo.
 */
using UnityEngine;

using UU;

public class MULoadingImageData : JWData 
{
	private string _purpose;
	public string purpose { get { return _purpose; } }

	private int _imageId;
	public int imageId { get { return _imageId; } }

	private string _imagePath;
	public string imagePath { get { return _imagePath; } }

	private string _memo;
	public string memo { get { return _memo; } }

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.Property("purpose", ref _purpose, string.Empty);
		// imageId is read from the loadingScreenId key. A missing value defaults to 0, and missing
		// strings default to empty.
		proc.Property("loadingScreenId", ref _imageId, 0);
		proc.Property("displayImg", ref _imagePath, string.Empty);
		proc.Property("memo", ref _memo, string.Empty);
	}
}
