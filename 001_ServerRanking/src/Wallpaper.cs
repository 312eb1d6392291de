/*
 * Describes one downloadable wallpaper and manages its cached image file. ReadFrom parses a list
 * of records from a binary stream. The screen shape picks the Tall or Tablet variant, which sets
 * both the download URL suffix and the expected file size. Files live in a Wallpaper folder under
 * the temp path and are checked by byte length against that size. They are decoded into a texture
 * after the pixel size is read from the PNG or JPEG header.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;


public class Wallpaper
{
	public enum ImgSizeType
	{ 
		Tall,
		Tablet,
	}

	private Wallpaper() { }

	public int ID { get; private set; }
	public string DispName { get; private set; }
	public int  IconNo { get; private set; }
	public string FileName { get; private set; }
	public byte Format { get; private set; }
	public int TallFileSize { get; private set; }
	public int TabletFileSize { get; private set; }
	public byte Pco { get; private set; }

	public static List<Wallpaper> ReadFrom(JALTAROBinaryReader r)
	{
		/* version = */ r.ReadByte();
		int length = r.ReadShort();

		List<Wallpaper> dataList = new List<Wallpaper>(length);
		for (int i = 0; i < length; i++) { dataList.Add(new Wallpaper().ReadFromEx(r)); }

		return dataList;
	}

	private Wallpaper ReadFromEx(JALTAROBinaryReader r)
	{
		ID = r.ReadInt();
		DispName = r.ReadUTF();
		IconNo = r.ReadInt();
		FileName = r.ReadUTF();
		Format = r.ReadByte();
		TallFileSize = r.ReadInt();
		TabletFileSize = r.ReadInt();
		Pco = r.ReadByte();

		return this;
	}

	public static ImgSizeType ImgSize
	{
		get
		{
			if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) { return ImgSizeType.Tall; }
			return ImgSizeType.Tablet;

		}
	}

	public string GetDownloadURL(string baseURL)
	{
		// For example, FileName wp01 with Format 0 on a tablet-shaped screen gives baseURL
		// followed by wp01_1.png, the number being the enum value.
		return string.Format("{0}{1}_{2}{3}", baseURL, FileName, (int)ImgSize, FileExt);
	}

	public string LocalFilePath
	{
		get
		{
			string path = Path.Combine(LocalDir, this.FileName) + FileExt;
			string dir = Path.GetFullPath(LocalDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			// Names that resolve outside the wallpaper folder, such as ones climbing up with "..",
			// throw IOException.
			if (!Path.GetFullPath(path).StartsWith(dir, StringComparison.Ordinal))
			{
				throw new IOException("[Wallpaper] Invalid file name : " + this.FileName);
			}
			return path;
		}
	}

	private static string LocalDir
	{
		get
		{
			return Path.Combine(JALTAROUnity.getTempPath(), "Wallpaper");
		}
	}

	private string FileExt
	{
		get
		{
			// Any Format other than 0 is treated as JPEG.
			return Format == 0 ? ".png" : ".jpg";
		}
	}

	public bool IsValidData(Byte[] data)
	{
		if (data.Length != FileSize)
		{
			JALTAROLog.E(string.Format("[Wallpaper] Invalid File Size : {0} : size info {1} != real {2}", FileName, FileSize, data.Length));
			return false;
		}
		return true;
	}

	private int FileSize
	{
		get { return ImgSize == ImgSizeType.Tablet ? TabletFileSize : TallFileSize; }
	}

	public bool IsExistInLocalStorage
	{
		get
		{
			string p = LocalFilePath;

			if (!File.Exists(p)) { return false; }

			int size = (int)new FileInfo(p).Length;
			// A file of the wrong length counts as not present.
			if (size != FileSize)
			{
				JALTAROLog.E("[Wallpaper] Invalid local File Size : " + FileName + " : size = " + size);
				return false;
			}

			return true;
		}
	}

	public void WriteToLocalStorage(byte[] binData)
	{
		CreateLocalDirectory();
		File.WriteAllBytes(LocalFilePath, binData);
	}

	// 壁紙用一時フォルダがなければ作成する
	// 同時に .nomedaia を作成し画像が一般から見れないようにする
	private void CreateLocalDirectory()
	{
		if (Directory.Exists(LocalDir)) { return; }
		Directory.CreateDirectory(LocalDir);
		File.WriteAllBytes(Path.Combine(LocalDir, ".nomedia"), new byte[1]); // 存在ファイルを隠蔽する
	}

	public void DeleteFromLocalStorage()
	{
		File.Delete(LocalFilePath);
	}

	public static void DeleteAllFromLocalStorage()
	{
		if (!Directory.Exists(LocalDir)) { return; }
		Directory.Delete(LocalDir, true);
	}

	public Texture2D GetTextureFromLocalStorage()
	{
		CreateLocalDirectory();
		string path = LocalFilePath;
		if (!IsExistInLocalStorage) { return null; }

		byte[] raw = File.ReadAllBytes(path);
		IntVector2 dimention = Format == 0 ? GetPngDimention(raw) : GetJpegDimention(raw);
		Texture2D texture = new Texture2D(dimention.x, dimention.y, TextureFormat.ARGB4444, false, true);

		// Returns null if LoadImage cannot decode the bytes.
		return texture.LoadImage(raw) ? texture : null;
	}

	public static IntVector2 GetPngDimention(Byte[] data)
	{
		Int32 width = 0;
		Int32 height = 0;

		using (BinaryReader b = new BinaryReader(new MemoryStream(data)))
		{
			//IHDR START BYTE + HEADER
			var tmp = b.ReadBytes(16);
			
			//WIDTH
			tmp = b.ReadBytes(8);
			// The 8 bytes after the signature, chunk length and IHDR type are the big-endian width
			// and height; reversing them puts the height at bytes 0-3 and the width at bytes 4-7
			// in little-endian order.
			Array.Reverse(tmp);
			width = BitConverter.ToInt32(tmp, 4);
			height = BitConverter.ToInt32(tmp, 0);
		}
		return new IntVector2(width, height);
	}

	public static IntVector2 GetJpegDimention(Byte[] data)
	{
		IntVector2 v = new IntVector2();

		using (BinaryReader b = new BinaryReader(new MemoryStream(data)))
		{
			//Start Marker
			b.ReadUInt16();
			UInt16 width = 0;
			UInt16 height = 0;
			UInt16 marker;

			do
			{
				byte[] intByte = b.ReadBytes(4);
				Array.Reverse(intByte);
				// Each segment starts with a two-byte marker and a two-byte length, both
				// big-endian, so the reversed bytes hold the length at 0 and the marker at 2.
				marker = BitConverter.ToUInt16(intByte, 2);
				UInt16 size = BitConverter.ToUInt16(intByte, 0);
				Debug.Log(string.Format("Segment : marker = {0}, size = {1}", marker.ToString("x"), size));

				//Marker FFC0-FFCF frame header (baseline, extended, progressive, lossless)
				if (IsFrameMarker(marker))
				{
					// Skips the sample precision byte; the next four bytes are height then width,
					// which sit at offsets 2 and 0 after reversal.
					b.BaseStream.Seek(1, SeekOrigin.Current);
					intByte = b.ReadBytes(4);
					Array.Reverse(intByte);
					width = BitConverter.ToUInt16(intByte, 0);
					height = BitConverter.ToUInt16(intByte, 2);
				}
				else
				{
					//日本語訳：シークポジションをセグメントの終わりまで持ってくる
					b.BaseStream.Seek(size - 2, SeekOrigin.Current);
				}
			} while (!IsFrameMarker(marker) && marker != 0xffd9 && marker != 0xffda);
			Debug.Log(string.Format("Jpeg : width = {0}, height = {1}", width, height));
			v.x = width;
			v.y = height;
		}
		return v;
	}

	// Start-of-frame markers FFC0-FFCF, excluding DHT (FFC4), JPG (FFC8) and DAC (FFCC).
	private static bool IsFrameMarker(UInt16 marker)
	{
		return marker >= 0xffc0 && marker <= 0xffcf && marker != 0xffc4 && marker != 0xffc8 && marker != 0xffcc;
	}
}
