using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// ファイルパス処理.
/// </summary>
public class PathUtility
{
	/// <summary>
	/// 画像,テクスチャの拡張子.
	/// </summary>
	public static string[] ImageExtensions = new string[]
	{
		".png",

		".jpg",

		".jpeg"
	};

	/// <summary>
	/// 動画の拡張子.
	/// </summary>
	public static string[] VideoExtensions = new string[]
	{
		".mp4"
	};

	/// <summary>
	/// シーンの拡張子.
	/// </summary>
	public static string[] SceneExtensions = new string[]
	{
		".unity3d"
	};

	
	/// <summary>
	/// URLのLeftPartを取得する.
	/// </summary>
	/// <returns>URLのLeftPart.</returns>
	/// <param name="url">解析対象のURL.</param>
	public static string GetLeftPartURL(string url)
	{		
		// A null or empty url returns null without parsing.
		if (!string.IsNullOrEmpty(url))
		{
			Uri uri = null;

			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				// A string that is not an absolute URI is treated as a host name under the http
				// scheme, so the result still has a scheme, authority and path.
				uri = new UriBuilder("http", url).Uri;
			}

			return uri.GetLeftPart(UriPartial.Path);		
		}
		
		return null;
	}

	/// <summary>
	/// URLから、画像のファイル名を取得する.
	/// </summary>
	/// <returns>画像のファイル名.</returns>
	/// <param name="imageurl">解析対象のURL.</param>
	public static string GetImageFileName(string imageurl)
	{
		if (!string.IsNullOrEmpty(imageurl))
		{
			// A value without the "http" prefix is treated as a file name already and returned
			// unchanged. The prefix check is case-sensitive.
			if (!imageurl.StartsWith("http"))
			{
				return imageurl;		
			}
			
			Uri uri = null;
			
			if (!Uri.TryCreate(imageurl, UriKind.Absolute, out uri))
			{
				uri = new UriBuilder("http", imageurl).Uri;
			}

			// Segments keep their trailing slash and exclude the query, so a matching directory
			// segment comes back as "dir.jpg/". The first match wins.
			foreach (string segment in uri.Segments)
			{
				string segmentTolower = segment.ToLower();
				// The extension may appear anywhere in the lowercased segment, not only at its
				// end. The returned segment keeps its original case.
				string subPath = Array.Find(ImageExtensions, s => segmentTolower.Contains(s));

				if (!string.IsNullOrEmpty(subPath))
				{
					return segment;
				}					
			}	
		}

		// Null for empty input or when no segment carries an image extension.
		return null;
	}
    
	/// <summary>
	/// URLから、シーンのファイル名を取得する.
	/// </summary>
	/// <returns>シーンのファイル名.</returns>
	/// <param name="sceneUrl">解析対象のURL.</param>
	public static string GetSceneFileName(string sceneUrl)
	{
		if (!string.IsNullOrEmpty(sceneUrl))
		{
			Uri uri = null;
			
			if (!Uri.TryCreate(sceneUrl, UriKind.Absolute, out uri))
			{
				uri = new UriBuilder("http", sceneUrl).Uri;
			}

			foreach (string segment in uri.Segments)
			{
				string segmentTolower = segment.ToLower();
				// Same rules as the image lookup: a case-insensitive substring match, and the
				// first matching segment is returned.
				string subPath = Array.Find(SceneExtensions, s => segmentTolower.Contains(s));

				if (!string.IsNullOrEmpty(subPath))
				{
					return segment;
				}
			}	
		}

		return null;
	}

	/// <summary>
	/// URLから、ムービーのファイル名を取得する.
	/// </summary>
	/// <returns>ムービーのファイル名.</returns>
	/// <param name="videourl">解析対象のURL.</param>
	public static string GetVideoFileName(string videourl)
	{
		if (!string.IsNullOrEmpty(videourl))
		{
			Uri uri = null;
		
			if (!Uri.TryCreate(videourl, UriKind.Absolute, out uri))
			{
				uri = new UriBuilder("http", videourl).Uri;
			}

			foreach (string segment in uri.Segments)
			{
				// Unlike the image and scene lookups, this match is case-sensitive, so ".MP4" is
				// not found.
				if (IsVideoExtensionFind(segment))
				{
					return segment;
				}					
			}
		}

		return null;
	}

	/// <summary>
	/// Httpsの文字列をHttpに変換する.
	/// </summary>
	/// <returns>変換済みのurl.</returns>
	/// <param name="url">変換対象のurl.</param>
	public static string GetHttpsToHttpURL(string url)
	{
		if (!string.IsNullOrEmpty(url))
		{
			Uri uri = null;

			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				uri = new UriBuilder("http", url).Uri;
			}

			string org = uri.AbsoluteUri;
			string replace = org.Substring(uri.Scheme.Length);
			return replace.Insert(0, "http");
		}

		return null;
	}

	/// <summary>
	/// 動画拡張子の確認.
	/// </summary>
	/// <returns><c>true</c>, if video extension find was ised, <c>false</c> otherwise.</returns>
	/// <param name="path">Path.</param>
	private static bool IsVideoExtensionFind(string path)
	{
		foreach (string s in VideoExtensions)
		{
			// The extension must start after index 0, so a segment that is exactly ".mp4" does not
			// count.
			if (path.IndexOf(s) > 0)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Temporaryキャッシュの指定ディレクトリを取得する.
	/// </summary>
	/// <returns>The temporary cache directory.</returns>
	/// <param name="directory">Directory.</param>
	public static DirectoryInfo GetTemporaryCacheDirectory(string directory="")
	{
		// The directory is appended by plain concatenation, so callers must pass the leading
		// separator, as in "/name". The default "" gives the cache root.
		return new DirectoryInfo (Application.temporaryCachePath + directory);
	}

	/// <summary>
	/// StreamingAssetsの指定ディレクトリを取得する.
	/// </summary>
	/// <returns>The streaming assets directory.</returns>
	/// <param name="directory">Directory.</param>
	public static DirectoryInfo GetStreamingAssetsDirectory(string directory="")
	{
		return new DirectoryInfo (Application.streamingAssetsPath + directory);
	}

	/// <summary>
	/// Temporaryキャッシュ以下のパスの内容を一覧取得する.
	/// </summary>
	/// <returns>The temporary cache path all files.</returns>
	/// <param name="path">Path.</param>
	public static FileInfo[] GetTemporaryCachePathAllFiles(string path="")
	{
		DirectoryInfo info = GetTemporaryCacheDirectory (path);		
		// Lists only the top level. A missing directory throws instead of returning an empty
		// array.
		return info.GetFiles ();
	}

	/// <summary>
	/// StreamingAssets以下のパスの内容を一覧取得する.
	/// </summary>
	/// <returns>The streaming assets path all files.</returns>
	/// <param name="path">Path.</param>
	public static FileInfo[] GetStreamingAssetsPathAllFiles(string path="")
	{
		DirectoryInfo info = GetStreamingAssetsDirectory (path);		
		return info.GetFiles ();
	}

	/// <summary>
	/// Temporaryキャッシュ以下のパスの内容を一覧取得する.
	/// </summary>
	/// <returns>The temporary cache path all files.</returns>
	/// <param name="extension">Extension.</param>
	public static FileInfo[] GetTemporaryCachePathAllFilesByExtension(string extension)
	{
		DirectoryInfo info = GetTemporaryCacheDirectory ();		
		// The pattern is "*" plus the extension, so ".png" becomes "*.png" in the cache root only.
		return info.GetFiles (string.Format ("*{0}", extension));
	}

	/// <summary>
	/// List<string>型の文字列をカンマ区切りの文字列として取得する
	/// </summary>
	/// <returns>変換結果.</returns>
	/// <param name="strList">変換対象のList.</param>
	public static string GetCSVDataToString(List<string> strList)
	{		
		string[] strArray = strList.ToArray ();

		// Items are joined as they are. A comma inside an item is not escaped, and an empty list
		// gives "".
		return string.Join (",", strArray);
	}

	/// <summary>
	/// FileInfo配列で渡されたファイルを一括で削除する.
	/// </summary>
	/// <param name="infos">Infos.</param>
	public static void DeletFileByFileInfo(FileInfo[] infos)
	{
		// Stops at the first file that fails to delete. Files already deleted stay deleted, and a
		// file that is already gone is not an error.
		foreach (FileInfo fileInfo in infos)
		{
			File.Delete (fileInfo.FullName);
		}	
	}

	/// <summary>
	/// パスを結合する.
	/// </summary>
	/// <param name="paths">結合するパス.</param>
	/// <returns>結合したパス.</returns>
	public static string Combine(params string[] paths)
	{
		// An empty array throws in Aggregate. A rooted later part discards the earlier ones, as
		// Path.Combine does.
		string path = paths.Aggregate(Path.Combine);
		// Backslashes become forward slashes: ("a", "b\\c") gives "a/b/c".
		path = path.Replace("\\", "/");
		return path;
    }
}
