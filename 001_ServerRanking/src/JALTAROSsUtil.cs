/*
 * Saves an SsAnimation to a binary file and rebuilds one from it, as Unity coroutines that yield
 * between steps so the work spreads over frames. SaveAsync and LoadAsync handle a magic string and
 * version, a header, the image list, the part list and a footer, in that order. Each image passes
 * through a resolver coroutine, and each part goes through WriteSsPartRes or ReadSsPartRes, which
 * walk the same fixed sequence of key frame lists and attribute arrays using paired Write/Read
 * helpers. The stream carries no field tags, so every reader must consume exactly the fields,
 * widths, order and conditional flags its writer produced. Both coroutines report through the
 * callback, with -1 for failure and 0 for success.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using UnityEngine;

/// <summary>
/// All members are static and nothing is cached between calls, so saves and loads share only the
/// two constants below.
/// </summary>
public class JALTAROSsUtil
{
	/// <summary>
	/// Reads one value of type V from the stream. The generic key frame and attribute readers take
	/// the per-type value reader in this form.
	/// </summary>
	private delegate V ReadFunc<V> (JALTAROBinaryReader data);
	/// <summary>
	/// Writes one value of type V. The generic key frame and attribute writers receive the per-type
	/// value writer in this form.
	/// </summary>
	private delegate void WriteFunc<V> (JALTAROBinaryWriter data, V _a);
	/// <summary>
	/// Written first by SaveAsync and compared by LoadAsync before anything else is read. Any
	/// difference makes the load fail with -1.
	/// </summary>
	private const string MAGIC = "BIJSSA";
	/// <summary>
	/// Written right after the magic. LoadAsync rejects only larger values, so a file stamped 0 or
	/// 1 is read with the current layout.
	/// </summary>
	private const short VERSION = 1;

	/// <summary>
	/// Uses a new JALTAROSsDefaultResolver for each call.
	/// </summary>
	public static IEnumerator SaveAsync(
		string path, SsAnimation animRes, JALTAROSs.Callback onFinish)
	{
		return SaveAsync(path, animRes, onFinish, new JALTAROSsDefaultResolver());
	}

	/// <summary>
	/// The resolver decides which SsImageFile is actually written for each image list entry, and
	/// its coroutines run on resolver.Owner. The file is written in the same order LoadAsync reads
	/// it.
	/// </summary>
	public static IEnumerator SaveAsync(
		string path, SsAnimation animRes, JALTAROSs.Callback onFinish, JALTAROSs.IResolver resolver)
	{
		JALTAROSs.dbg("SaveAsync path " + path);
		// Nothing is touched for an empty path or a null animation. The callback still receives
		// the path and animRes exactly as passed.
		if(string.IsNullOrEmpty(path) ||
		   animRes == null){
			if(onFinish != null) onFinish(
			   -1, path, animRes);
			yield break;
		}
		// GetDirectoryName gives an empty string for a bare file name, so in that case no
		// directory is created.
		var dir = Path.GetDirectoryName(path);
		if(!string.IsNullOrEmpty(dir) &&
		   !Directory.Exists(dir)){
			Directory.CreateDirectory(dir);
		}
		JALTAROSs.dbg("SaveAsync 2");
		// The using block disposes the writer on every exit, including the yield break after a
		// failed image resolve, because leaving an iterator through yield break runs the enclosing
		// finally.
		using(JALTAROBinaryWriter data = new JALTAROFileBinaryWriter(path)){
			// The magic and version always lead the file, so a foreign or newer file is rejected
			// before its header is parsed.
			data.WriteUTF(MAGIC);
			data.WriteShort(VERSION);
			JALTAROSs.dbg("SaveAsync 3");
			// header
			data.WriteUTF(animRes.OriginalPath);		// OriginalPath
			JALTAROSs.dbg("SaveAsync 4");
			data.WriteBool(animRes.UseScaleFactor);		// UseScaleFactor
			// ScaleFactor is present only when the flag is true, and LoadAsync reads it under the
			// same condition. The flag and the optional float must therefore change together.
			if(animRes.UseScaleFactor) {
				data.WriteFloat(animRes.ScaleFactor);	// ScaleFactor
			}
			JALTAROSs.dbg("SaveAsync 6");
			data.WriteInt(animRes.FPS);					// FPS
			data.WriteInt(animRes.EndFrame);			// EndFrame
			data.WriteBool(animRes.hvFlipForImageOnly);
			JALTAROSs.dbg("SaveAsync 7");
			// Gives up the rest of this frame after the header. The yielded number itself is not
			// read here.
			yield return 0;
			// ### ImageList ###
			var _c = 0;
			if(animRes.ImageList != null){
				_c = animRes.ImageList.Length;
			}
			data.WriteInt(_c);						// ImageList.length
			for(var i=0; i<_c; ++i){
				JALTAROSs.dbg("SaveAsync 8 - " + (i+1));
				var imgFile = animRes.ImageList[i];
				// The resolver may substitute the image before it is written. Its result is read
				// only after this coroutine has yielded on the resolver's coroutine.
				var _cwd = new CoroutineWithData(
					resolver.Owner,
					resolver.ResolveToSave(imgFile));
				yield return _cwd.coroutine;
				imgFile = _cwd.result as SsImageFile;
				// Any result that is null or not an SsImageFile stops the save with -1 before
				// later images and the part list are written.
				if(imgFile == null){
					if(onFinish != null) onFinish(
						-1, path, animRes);
					yield break;
				}
				// Writes the resolved object, not the list entry, so the file reflects what the
				// resolver returned.
				WriteSsImageFile(data, imgFile);
				yield return 0;
			}
			// ### PartList ###
			_c = 0;
			if(animRes.PartList != null){
				_c = animRes.PartList.Length;
			}
			data.WriteInt(_c);						// PartList.length
			for(var i=0; i<_c; ++i){
				JALTAROSs.dbg("SaveAsync 9 - " + (i+1));
				var partRes = animRes.PartList[i];
				// The loop yields after every part, so a save takes at least one frame per image
				// and per part.
				WriteSsPartRes(data, animRes, partRes);
				yield return 0;
			}
			
			// footer
			data.WriteInt(animRes.ImportedTime);	// ImportedTime
			data.WriteInt(animRes.ImportedTimeHigh);	// ImportedTimeHigh
			data.Flush();
		}
		JALTAROSs.dbg("SaveAsync 10");
		// Success is reported only after the using block has flushed and disposed the writer.
		if(onFinish != null) onFinish(
			0, path, animRes);
		yield return 1;
	}

	/// <summary>
	/// Uses a new JALTAROSsDefaultResolver for each call.
	/// </summary>
	public static IEnumerator LoadAsync(
		string path, JALTAROSs.Callback onFinish)
	{
		return LoadAsync(path, onFinish, new JALTAROSsDefaultResolver());
	}

	/// <summary>
	/// The reader is not held in a using block, so every exit path closes it explicitly before
	/// calling back. On success animRes is both passed to the callback and yielded as the final
	/// value.
	/// </summary>
	public static IEnumerator LoadAsync(
		string path, JALTAROSs.Callback onFinish, JALTAROSs.IResolver resolver)
	{
		JALTAROSs.dbg("LoadAsync path " + path);
		// An empty path fails at once, and the callback receives a null animation.
		if(string.IsNullOrEmpty(path)){
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		// The bare file name is used only in failure log messages.
		var fname = Path.GetFileName(path);
		SsAnimation animRes = null;
		JALTAROSs.dbg("LoadAsync 2");
		JALTAROSs.ps(1, "LoadAsync - file open");
		JALTAROBinaryReader data = null;
		// Open errors such as a missing file are caught and reported as -1 instead of escaping the
		// coroutine.
		try {
			data = new JALTAROFastFileBinaryReader(path);
			if(data == null) throw new FileNotFoundException();
		}catch(Exception t){
			JALTAROSs.log("Open failed: " + path, t);
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		JALTAROSs.pe(1, "LoadAsync - file open");
		// header
		var magic = data.ReadUTF();
		// string.Compare returns 0 only when the two strings match. Any other result closes the
		// reader and fails.
		if(string.Compare(magic, MAGIC) != 0){
			JALTAROSs.log("Invalid magic: " + magic);
			// Close errors are swallowed so they cannot replace the failure being reported. Every
			// later exit uses the same pattern.
			try{ data.Close(); }catch(Exception _){}
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		var ver = data.ReadShort();
		// For example, a file stamped 2 is refused while VERSION is 1.
		if(ver > VERSION){
			JALTAROSs.log("Invalid version: " + ver);
			try{ data.Close(); }catch(Exception _){}
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		JALTAROSs.dbg("LoadAsync 3");
		JALTAROSs.ps(1, "LoadAsync - create instance");
		try {
			// SsAnimation is a ScriptableObject, so it is created through
			// ScriptableObject.CreateInstance rather than new.
			animRes = ScriptableObject.CreateInstance<SsAnimation>();
		}catch(Exception t){
			JALTAROSs.log("Instantinate failed.", t);
			try{ data.Close(); }catch(Exception _){}
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		JALTAROSs.pe(1, "LoadAsync - create instance");
		JALTAROSs.ps(1, "LoadAsync - header");
		// The header is read in the order SaveAsync wrote it. A read error here, such as running
		// out of data, ends with a null result.
		try {
			// header
			animRes.OriginalPath = data.ReadUTF();		// OriginalPath
			JALTAROSs.dbg("LoadAsync 4");
			animRes.UseScaleFactor = data.ReadBool();	// UseScaleFactor
			// This mirrors the conditional write. Without the flag no float follows, and
			// ScaleFactor keeps the value it had after CreateInstance.
			if(animRes.UseScaleFactor){
				animRes.ScaleFactor = data.ReadFloat();	// ScaleFactor
			}
			JALTAROSs.dbg("LoadAsync 6");
			animRes.FPS = data.ReadInt();				// FPS
			animRes.EndFrame = data.ReadInt();			// EndFrame
			animRes.hvFlipForImageOnly = data.ReadBool();
			JALTAROSs.dbg("LoadAsync 7");
		}catch(Exception t){
			JALTAROSs.log("Read failed: " + fname, t);
			try{ data.Close(); }catch(Exception _){}
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		JALTAROSs.pe(1, "LoadAsync - header");
		// ### ImageList ###
		int _c = 0;
		// A negative count from a damaged file makes the array allocation throw an
		// OverflowException, which this catch turns into -1.
		try{
			_c = data.ReadInt();						// ImageList.length
			animRes.ImageList = new SsImageFile[_c];
		}catch(Exception t){
			JALTAROSs.log("Read ImageList failed: " + fname, t);
			try{ data.Close(); }catch(Exception _){}
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		JALTAROSs.ps(1, "LoadAsync - image list c(" + _c + ")");
		for(var i=0; i<_c; ++i){
			JALTAROSs.ps(2, "LoadAsync - image list " + (i+1));
			// Shader names come back separately from the image because ReadSsImageFile does not
			// set materials. The names go with the image into ResolveToLoad.
			string[] shaderNames = null;
			SsImageFile imgFile = null;
			try {
				JALTAROSs.dbg("LoadAsync 8 - " + (i+1));
				imgFile = ReadSsImageFile(data, out shaderNames);
			}catch(Exception t){
				JALTAROSs.log("Read ImageList[" + i + "] failed: " + fname, t);
				try{ data.Close(); }catch(Exception _){}
				if(onFinish != null) onFinish(
					-1, path, null);
				yield break;
			}
			CoroutineWithData _cwd = null;
			// Building the resolver coroutine is guarded separately, so an exception thrown by
			// ResolveToLoad or the wrapper is logged with the image index.
			try {
				_cwd = new CoroutineWithData(
					resolver.Owner,
					resolver.ResolveToLoad(imgFile, shaderNames));
			}catch(Exception t){
				JALTAROSs.log("Resolve to Load at [" + i + "] failed: " + fname, t);
				try{ data.Close(); }catch(Exception _){}
				if(onFinish != null) onFinish(
					-1, path, null);
				yield break;
			}
			// Waits for the resolver. The next image is not read until this one has been resolved.
			yield return _cwd.coroutine;
			imgFile = _cwd.result as SsImageFile;
			// This failure passes the partly filled animRes to the callback, with the current and
			// later ImageList slots still null. The other failures pass null.
			if(imgFile == null){
				JALTAROSs.log("Failed to resolve at [" + i + "] failed: " + fname);
				try{ data.Close(); }catch(Exception _){}
				if(onFinish != null) onFinish(
					-1, path, animRes);
				yield break;
			}
			// ImageList holds what the resolver returned, not the record parsed from the file.
			animRes.ImageList[i] = imgFile;
			JALTAROSs.pe(2, "LoadAsync - image list " + (i+1));
		}
		JALTAROSs.pe(1, "LoadAsync - image list c(" + _c + ")");

		// ### PartList ###
		_c = 0;
		// The part list uses the same count-then-allocate pattern as the image list, with the same
		// handling of negative counts.
		try{
			_c = data.ReadInt();						// PartList.length
			animRes.PartList = new SsPartRes[_c];
		}catch(Exception t){
			JALTAROSs.log("Read PartList failed: " + fname, t);
			try{ data.Close(); }catch(Exception _){}
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		JALTAROSs.ps(1, "LoadAsync - part list c(" + _c + ")");
		// Example: a targetFrameRate of 60 gives 1/60 × 0.8 ≈ 0.0133 s. When targetFrameRate is
		// -1, Def.TARGET_FRAMERATE is used instead. A rate of 0 would make the budget infinite, so
		// the loop would never yield.
		var ONE_TICK_SEC = 1.0f / (Application.targetFrameRate == -1
			? Def.TARGET_FRAMERATE : Application.targetFrameRate)
			* 0.8f; // 画面更新間隔の80%で強制的に処理を移譲する
		// Measures time since the last yield, not since the load began, because it is restarted
		// after each yield.
		var __sw = Stopwatch.StartNew();
		for(var i=0; i<_c; ++i){
			JALTAROSs.ps(2, "LoadAsync - part list " + (i+1));
			JALTAROSs.dbg("LoadAsync 9 - " + (i+1));
			SsPartRes partRes = null;
			try {
				// ReadSsPartRes only parses the stream. Binding the part to an image and deriving
				// UVs and vertices happen here because they need the ImageList loaded above.
				partRes = ReadSsPartRes(data, animRes);
				// A too-large SrcObjId falls back to image 0. For example, with 3 images, SrcObjId
				// 5 becomes 0. With an empty ImageList or a negative id, the index below throws
				// and the catch reports -1.
				if(partRes.SrcObjId >= animRes.ImageList.Length){
					partRes.SrcObjId = 0;
				}
				partRes.imageFile = animRes.ImageList[partRes.SrcObjId];
				// CalcUVs is skipped when the part's image is the shared
				// SsImageFile.invalidInstance object, which is matched by reference rather than by
				// value.
				if(!object.ReferenceEquals(partRes.imageFile, SsImageFile.invalidInstance)){
					partRes.CalcUVs(0,0,0,0);
				}
				// OrgVertices is computed after imageFile and the UVs are set, from the part's
				// PicArea.
				partRes.OrgVertices = partRes.GetVertices(partRes.PicArea.WH());
			}catch(Exception t){
				JALTAROSs.log("Read PartList[" + i + "] failed: " + fname, t);
				try{ data.Close(); }catch(Exception _){}
				if(onFinish != null) onFinish(
					-1, path, null);
				yield break;
			}
			if(partRes == null){
				JALTAROSs.log("Instantinate PartList[" + i + "] failed: " + fname);
				try{ data.Close(); }catch(Exception _){}
				if(onFinish != null) onFinish(
					-1, path, null);
				yield break;
			}
			// The part is stored before the time check, so a yield never leaves a parsed part
			// unsaved.
			animRes.PartList[i] = partRes;
            // ElapsedMilliseconds is a whole number, so dividing by 1000 gives seconds at
            // millisecond resolution. Example: 14 ms becomes 0.014 s, which is more than 0.0133 s,
            // so the loop yields before the next part.
            var __span=__sw.ElapsedMilliseconds / 1000.0f;
            // The check runs only between parts, so a slow part is never split. It just causes a
            // yield once it is done.
            if ( __span > ONE_TICK_SEC ) {
                yield return 0;
                __sw = Stopwatch.StartNew();
            }
			JALTAROSs.pe(2, "LoadAsync - part list " + (i+1));
		}
		JALTAROSs.pe(1, "LoadAsync - part list c(" + _c + ")");
		
		// footer
		try{
			// The two footer ints are read last, in the order SaveAsync wrote them.
			animRes.ImportedTime = data.ReadInt();	// ImportedTime
			animRes.ImportedTimeHigh = data.ReadInt();	// ImportedTimeHigh
		}catch(Exception t){
			JALTAROSs.log("Read ImportedTime failed: " + fname, t);
			try{ data.Close(); }catch(Exception _){}
			if(onFinish != null) onFinish(
				-1, path, null);
			yield break;
		}
		JALTAROSs.dbg("LoadAsync 10");
		// On success the reader is closed before the callback runs, so the file is released by the
		// time the caller sees the animation.
		try{ data.Close(); }catch(Exception _){}
		if(onFinish != null) onFinish(
			0, path, animRes);
		// Callers that step the enumerator themselves can take the animation from Current instead
		// of the callback.
		yield return animRes;
	}

	//####
	private static void WriteEnum<T>(JALTAROBinaryWriter data, T _a)
		where T: struct, IConvertible {

		// The struct, IConvertible constraint also admits int, double and similar types, so the
		// enum check happens at run time. A non-enum type throws before anything is written.
		if( ! typeof(T).IsEnum) {
			throw new ArgumentException("not an enum type.", "_a");
		}
		// Every enum is stored as a 32-bit int, whatever its underlying type.
		data.WriteInt(Convert.ToInt32(_a));
	}

	private static T ReadEnum<T>(JALTAROBinaryReader data)
		where T: struct, IConvertible {

		if( ! typeof(T).IsEnum) {
			throw new ArgumentException("not an enum type.", "_a");
		}
		var _i = data.ReadInt();
		// Enum.ToObject does not check that the number is a defined member. An unknown value from
		// the file becomes an unnamed enum value rather than an error.
		return (T)Enum.ToObject(typeof(T), _i);
	}

	/// <summary>
	/// Writes the path, a material slot count with a presence flag and shader name per slot, then
	/// width, height and bpp. Only shader names are stored, never the Material objects.
	/// </summary>
	public static void WriteSsImageFile(JALTAROBinaryWriter data, SsImageFile _a)
	{
		data.WriteUTF(_a.path);
		var _c = 0;
		if(_a.materials != null){
			_c = _a.materials.Length;
		}
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			Material m = _a.materials[i];
			// A null slot writes only false, so the slot count and positions survive even though
			// the slot has no shader name.
			if(m == null){
				data.WriteBool(false);
				continue;
			}
			data.WriteBool(true);
			// A material without a shader writes an empty name. It loads back as an empty string,
			// which differs from the null of an absent slot.
			var sn = string.Empty;
			if(m.shader != null){
				sn = m.shader.name;
			}
			data.WriteUTF(sn);
		}
		data.WriteInt(_a.width);
		data.WriteInt(_a.height);
		data.WriteInt(_a.bpp);
	}

	/// <summary>
	/// Returns the image's path and size. Through materialShaders it gives one entry per saved
	/// slot: null where the slot was absent, otherwise the shader name.
	/// </summary>
	public static SsImageFile ReadSsImageFile(JALTAROBinaryReader data, out string[] materialShaders)
	{
		SsImageFile _a = new SsImageFile();
		_a.path = data.ReadUTF();
		var _c = data.ReadInt();
		materialShaders = new string[_c];
		for(var i=0; i<_c; ++i){
			string shaderName = null;
			bool exist = data.ReadBool();
			if (exist)
			{
				shaderName = data.ReadUTF();
				// A null from ReadUTF becomes empty, so a present but nameless slot stays distinct
				// from an absent one.
				if(string.IsNullOrEmpty(shaderName)){
					shaderName = string.Empty;
				}
				JALTAROSs.dbg("materials[" + i + "]=" + shaderName);
			}
			materialShaders[i] = shaderName;
		}
		_a.width = data.ReadInt();
		_a.height = data.ReadInt();
		_a.bpp = data.ReadInt();
		return _a;
	}

	/// <summary>
	/// Four ints in Left, Top, Right, Bottom order, the same order ReadSsRect uses.
	/// </summary>
	public static void WriteSsRect(JALTAROBinaryWriter data, SsRect _a)
	{
		data.WriteInt(_a.Left);
		data.WriteInt(_a.Top);
		data.WriteInt(_a.Right);
		data.WriteInt(_a.Bottom);
	}

	public static SsRect ReadSsRect(JALTAROBinaryReader data)
	{
		// Object initializer assignments run in written order, so the four reads consume the ints
		// in the order WriteSsRect produced them.
		return new SsRect(){
			Left = data.ReadInt(),
			Top = data.ReadInt(),
			Right = data.ReadInt(),
			Bottom = data.ReadInt(),
		};
	}

	/// <summary>
	/// Writes the inheritance type, then a count and a Use/Rate pair per entry. A null Values array
	/// is written as count 0 and reads back as an empty array.
	/// </summary>
	public static void WriteSsInheritanceState(JALTAROBinaryWriter data, SsInheritanceState _a)
	{
		WriteEnum<SsInheritanceType>(data, _a.Type);
		var _c = 0;
		if(_a.Values != null){
			_c = _a.Values.Length;
		}
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a.Values[i];
			data.WriteBool(n.Use);
			data.WriteFloat(n.Rate);
		}
	}

	public static SsInheritanceState ReadSsInheritanceState(JALTAROBinaryReader data)
	{
		// The Values array is allocated from the stored count, so the loaded state always has a
		// non-null array.
		var _a = new SsInheritanceState();
		_a.Type = ReadEnum<SsInheritanceType>(data);
		var _c = data.ReadInt();
		_a.Values = new SsInheritanceParam[_c];
		for(var i=0; i<_c; ++i){
			var n = new SsInheritanceParam();
			n.Use = data.ReadBool();
			n.Rate = data.ReadFloat();
			_a.Values[i] = n;
		}
		return _a;
	}

	/// <summary>
	/// The stream's read and write methods are instance methods, while ReadFunc and WriteFunc take
	/// the stream as their first argument. These wrappers give the primitive types methods that
	/// match those delegates.
	/// </summary>
	private static void _WriteBool(JALTAROBinaryWriter data, bool _a)
	{
		data.WriteBool(_a);
	}

	private static bool _ReadBool(JALTAROBinaryReader data)
	{
		return data.ReadBool();
	}

	private static void _WriteInt(JALTAROBinaryWriter data, int _a)
	{
		data.WriteInt(_a);
	}

	private static int _ReadInt(JALTAROBinaryReader data)
	{
		return data.ReadInt();
	}

	private static void _WriteFloat(JALTAROBinaryWriter data, float _a)
	{
		data.WriteFloat(_a);
	}

	private static float _ReadFloat(JALTAROBinaryReader data)
	{
		return data.ReadFloat();
	}

	/// <summary>
	/// X then Y as ints. The method already fits WriteFunc&lt;SsPoint&gt;, so it is passed to the
	/// generic helpers directly.
	/// </summary>
	private static void WriteSsPoint(JALTAROBinaryWriter data, SsPoint _a)
	{
		data.WriteInt(_a.X);
		data.WriteInt(_a.Y);
	}

	private static SsPoint ReadSsPoint(JALTAROBinaryReader data)
	{
		return new SsPoint(){
			X = data.ReadInt(),
			Y = data.ReadInt(),
		};
	}

	/// <summary>
	/// Use, Page, then Block as a single byte. The reader must use exactly these widths to stay
	/// aligned.
	/// </summary>
	private static void WriteSsPaletteKeyValue(JALTAROBinaryWriter data, SsPaletteKeyValue _a)
	{
		data.WriteBool(_a.Use);
		data.WriteInt(_a.Page);
		data.WriteByte(_a.Block);
	}

	private static SsPaletteKeyValue ReadSsPaletteKeyValue(JALTAROBinaryReader data)
	{
		return new SsPaletteKeyValue(){
			Use = data.ReadBool(),
			Page = data.ReadInt(),
			Block = data.ReadByte(),
		};
	}

	/// <summary>
	/// Always writes a count of 4 and exactly 4 colours. A null or short Colors array is padded
	/// with all-zero colours, and entries past index 3 are not written.
	/// </summary>
	private static void WriteSsColorBlendKeyValue(JALTAROBinaryWriter data, SsColorBlendKeyValue _a)
	{
		WriteEnum<SsColorBlendTarget>(data, _a.Target);
		WriteEnum<SsColorBlendOperation>(data, _a.Operation);
		var _c = 4;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			SsColorRef n = null;
			if(_a.Colors != null && i < _a.Colors.Length){
				n = _a.Colors[i];
			}else{
				n = new SsColorRef();
				n.R = n.G = n.B = n.A = 0;
			}
			data.WriteByte(n.R);
			data.WriteByte(n.G);
			data.WriteByte(n.B);
			data.WriteByte(n.A);
		}
	}

	private static SsColorBlendKeyValue ReadSsColorBlendKeyValue(JALTAROBinaryReader data)
	{
		// The loop follows the count stored in the file. Colours beyond Colors.Length are still
		// consumed from the stream but discarded, which keeps later fields aligned.
		var _a = new SsColorBlendKeyValue(4);
		_a.Target = ReadEnum<SsColorBlendTarget>(data);
		_a.Operation = ReadEnum<SsColorBlendOperation>(data);
		var _c = data.ReadInt();
		for(var i=0; i<_c; ++i){
			var n = new SsColorRef();
			n.R = data.ReadByte();
			n.G = data.ReadByte();
			n.B = data.ReadByte();
			n.A = data.ReadByte();
			if(i < _a.Colors.Length){
				_a.Colors[i] = n;
			}
		}
		return _a;
	}

	/// <summary>
	/// A null or empty Vertices array writes count 0. A null point inside the array is written as
	/// (0, 0), so the count always matches the points that follow.
	/// </summary>
	private static void WriteSsVertexKeyValue(JALTAROBinaryWriter data, SsVertexKeyValue _a)
	{
		var _c = 0;
		if(_a.Vertices != null && _a.Vertices.Length > 0){
			_c = _a.Vertices.Length;
		}
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a.Vertices[i];
			if(n == null){
				n = new SsPoint();
				n.X = n.Y = 0;
			}
			WriteSsPoint(data, n);
		}
	}

	private static SsVertexKeyValue ReadSsVertexKeyValue(JALTAROBinaryReader data)
	{
		var _c = data.ReadInt();

		// Built from the stored count, and the loop then fills Vertices by index.
		var _a = new SsVertexKeyValue(_c);
		for(var i=0; i<_c; ++i){
			var n = ReadSsPoint(data);
			_a.Vertices[i] = n;
		}
		return _a;
	}

	/// <summary>
	/// Each of the four optional parts is a presence flag followed by its data only when the flag
	/// is set. The reader must test the same flags in the same order.
	/// </summary>
	private static void WriteSsUserDataKeyValue(JALTAROBinaryWriter data, SsUserDataKeyValue _a)
	{
		data.WriteBool(_a.IsNum);
		if(_a.IsNum){
			data.WriteInt(_a.Num);
		}
		data.WriteBool(_a.IsRect);
		if(_a.IsRect){
			WriteSsRect(data, _a.Rect);
		}
		data.WriteBool(_a.IsPoint);
		if(_a.IsPoint){
			WriteSsPoint(data, _a.Point);
		}
		data.WriteBool(_a.IsString);
		if(_a.IsString){
			data.WriteUTF(_a.String);
		}
	}

	private static SsUserDataKeyValue ReadSsUserDataKeyValue(JALTAROBinaryReader data)
	{
		var _a = new SsUserDataKeyValue();
		_a.IsNum = data.ReadBool();
		if(_a.IsNum){
			_a.Num = data.ReadInt();
		}
		_a.IsRect = data.ReadBool();
		if(_a.IsRect){
			_a.Rect = ReadSsRect(data);
		}
		_a.IsPoint = data.ReadBool();
		if(_a.IsPoint){
			_a.Point = ReadSsPoint(data);
		}
		_a.IsString = data.ReadBool();
		if(_a.IsString){
			_a.String = data.ReadUTF();
		}
		return _a;
	}

	/// <summary>
	/// Writes Flags as an enum int, then four single bytes, then UserData widened to a 64-bit long.
	/// </summary>
	private static void WriteSsSoundKeyValue(JALTAROBinaryWriter data, SsSoundKeyValue _a)
	{
		WriteEnum<SsSoundKeyFlags>(data, _a.Flags);
		data.WriteByte(_a.SoundId);
		data.WriteByte(_a.NoteOn);
		data.WriteByte(_a.Volume);
		data.WriteByte(_a.LoopNum);
		data.WriteLong(_a.UserData);
	}

	private static SsSoundKeyValue ReadSsSoundKeyValue(JALTAROBinaryReader data)
	{
		var _a = new SsSoundKeyValue();
		_a.Flags = ReadEnum<SsSoundKeyFlags>(data);
		_a.SoundId = data.ReadByte();
		_a.NoteOn = data.ReadByte();
		_a.Volume = data.ReadByte();
		_a.LoopNum = data.ReadByte();
		// Convert.ToUInt32 throws OverflowException for a stored value outside 0..uint.MaxValue.
		// Inside LoadAsync that shows up as a failed part read.
		_a.UserData = Convert.ToUInt32(data.ReadLong());
		return _a;
	}

	/// <summary>
	/// Each key frame is written as its value through _func, then Time, then ValueType, then a
	/// curve presence flag. Only when the flag is set do the interpolation type and four floats
	/// follow.
	/// </summary>
	private static void WriteSsKeyFrame<T, V>(JALTAROBinaryWriter data, T _a, WriteFunc<V> _func) where T: SsKeyFrameBase<V>
	{
		_func(data, _a.Value);
		data.WriteInt(_a.Time);
		WriteEnum<SsKeyValueType>(data, _a.ValueType);
		if(_a.Curve == null){
			data.WriteBool(false);
		}else{
			data.WriteBool(true);
			var n = _a.Curve;
			WriteEnum<SsInterpolationType>(data, n.Type);
			data.WriteFloat(n.StartT);
			data.WriteFloat(n.StartV);
			data.WriteFloat(n.EndT);
			data.WriteFloat(n.EndV);
		}
	}

	private static T ReadSsKeyFrame<T, V>(JALTAROBinaryReader data, ReadFunc<V> _func) where T: SsKeyFrameBase<V>, new()
	{
		T _a = new T();
		_a.Value = _func(data);
		_a.Time = data.ReadInt();
		_a.ValueType = ReadEnum<SsKeyValueType>(data);
		// When the flag is false, no curve fields follow, and Curve keeps whatever new T() gave
		// it.
		var _h = data.ReadBool();
		if(_h){
			_a.Curve = new SsCurveParams(){
				Type = ReadEnum<SsInterpolationType>(data),
				StartT = data.ReadFloat(),
				StartV = data.ReadFloat(),
				EndT = data.ReadFloat(),
				EndV = data.ReadFloat(),
			};
		}
		return _a;
	}

	/// <summary>
	/// Writes Count followed by each key frame, so the reader knows how many frames to parse.
	/// </summary>
	private static void WriteSsBoolKeyFrameList(JALTAROBinaryWriter data, ref List<SsBoolKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsBoolKeyFrame, bool>(data, n, _WriteBool);
		}
	}

	/// <summary>
	/// Appends to the list passed in rather than replacing it, so any frames already there stay
	/// ahead of the loaded ones. Example: with Count 0 and 5 stored frames, Capacity is raised to 5
	/// if smaller, then 5 Adds follow without regrowth. The list must not be null.
	/// </summary>
	private static void ReadSsBoolKeyFrameList(JALTAROBinaryReader data, ref List<SsBoolKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsBoolKeyFrame, bool>(data, _ReadBool);
			_a.Add(n);
		}
	}

	/// <summary>
	/// Same count-prefixed layout as the bool list, with each value written by _WriteInt.
	/// </summary>
	private static void WriteSsIntKeyFrameList(JALTAROBinaryWriter data, ref List<SsIntKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsIntKeyFrame, int>(data, n, _WriteInt);
		}
	}

	private static void ReadSsIntKeyFrameList(JALTAROBinaryReader data, ref List<SsIntKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsIntKeyFrame, int>(data, _ReadInt);
			_a.Add(n);
		}
	}

	/// <summary>
	/// Float frames use the same layout, with each value written by _WriteFloat.
	/// </summary>
	private static void WriteSsFloatKeyFrameList(JALTAROBinaryWriter data, ref List<SsFloatKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsFloatKeyFrame, float>(data, n, _WriteFloat);
		}
	}

	private static void ReadSsFloatKeyFrameList(JALTAROBinaryReader data, ref List<SsFloatKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsFloatKeyFrame, float>(data, _ReadFloat);
			_a.Add(n);
		}
	}

	/// <summary>
	/// Each point frame stores its X and Y ahead of the shared Time, ValueType and curve fields.
	/// </summary>
	private static void WriteSsPointKeyFrameList(JALTAROBinaryWriter data, ref List<SsPointKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsPointKeyFrame, SsPoint>(data, n, WriteSsPoint);
		}
	}

	private static void ReadSsPointKeyFrameList(JALTAROBinaryReader data, ref List<SsPointKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsPointKeyFrame, SsPoint>(data, ReadSsPoint);
			_a.Add(n);
		}
	}

	/// <summary>
	/// Palette frames carry the fixed-width Use, Page and Block value.
	/// </summary>
	private static void WriteSsPaletteKeyFrameList(JALTAROBinaryWriter data, ref List<SsPaletteKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsPaletteKeyFrame, SsPaletteKeyValue>(data, n, WriteSsPaletteKeyValue);
		}
	}

	private static void ReadSsPaletteKeyFrameList(JALTAROBinaryReader data, ref List<SsPaletteKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsPaletteKeyFrame, SsPaletteKeyValue>(data, ReadSsPaletteKeyValue);
			_a.Add(n);
		}
	}

	/// <summary>
	/// Every colour blend frame carries exactly 4 colours, whatever its Colors array held.
	/// </summary>
	private static void WriteSsColorBlendKeyFrameList(JALTAROBinaryWriter data, ref List<SsColorBlendKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsColorBlendKeyFrame, SsColorBlendKeyValue>(data, n, WriteSsColorBlendKeyValue);
		}
	}

	private static void ReadSsColorBlendKeyFrameList(JALTAROBinaryReader data, ref List<SsColorBlendKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsColorBlendKeyFrame, SsColorBlendKeyValue>(data, ReadSsColorBlendKeyValue);
			_a.Add(n);
		}
	}

	/// <summary>
	/// Each vertex frame carries its own point count, so frames may differ in length.
	/// </summary>
	private static void WriteSsVertexKeyFrameList(JALTAROBinaryWriter data, ref List<SsVertexKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsVertexKeyFrame, SsVertexKeyValue>(data, n, WriteSsVertexKeyValue);
		}
	}

	private static void ReadSsVertexKeyFrameList(JALTAROBinaryReader data, ref List<SsVertexKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsVertexKeyFrame, SsVertexKeyValue>(data, ReadSsVertexKeyValue);
			_a.Add(n);
		}
	}

	/// <summary>
	/// User data frames vary in length with their four presence flags.
	/// </summary>
	private static void WriteSsUserDataKeyFrameList(JALTAROBinaryWriter data, ref List<SsUserDataKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsUserDataKeyFrame, SsUserDataKeyValue>(data, n, WriteSsUserDataKeyValue);
		}
	}

	private static void ReadSsUserDataKeyFrameList(JALTAROBinaryReader data, ref List<SsUserDataKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsUserDataKeyFrame, SsUserDataKeyValue>(data, ReadSsUserDataKeyValue);
			_a.Add(n);
		}
	}

	/// <summary>
	/// Sound frames carry the flags enum, four bytes and a 64-bit user data value.
	/// </summary>
	private static void WriteSsSoundKeyFrameList(JALTAROBinaryWriter data, ref List<SsSoundKeyFrame> _a)
	{
		var _c = _a.Count;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsKeyFrame<SsSoundKeyFrame, SsSoundKeyValue>(data, n, WriteSsSoundKeyValue);
		}
	}

	private static void ReadSsSoundKeyFrameList(JALTAROBinaryReader data, ref List<SsSoundKeyFrame> _a)
	{
		var _c = data.ReadInt();
		if(_a.Capacity < _a.Count + _c) {
		    _a.Capacity = _a.Count + _c;
		}
		for(var i=0; i<_c; ++i){
			var n = ReadSsKeyFrame<SsSoundKeyFrame, SsSoundKeyValue>(data, ReadSsSoundKeyValue);
			_a.Add(n);
		}
	}

	/// <summary>
	/// An attribute value is stored as its value through _func followed by RefKeyIndex. KeyType
	/// only constrains the generic types and writes nothing.
	/// </summary>
	private static void WriteSsAttrValue<T, V, KeyType>(JALTAROBinaryWriter data, T _a, WriteFunc<V> _func) where T: SsAttrValueBase<V, KeyType> where KeyType: SsKeyFrameInterface
	{
		_func(data, _a.Value);
		data.WriteInt(_a.RefKeyIndex);
	}

	private static T ReadSsAttrValue<T, V, KeyType>(JALTAROBinaryReader data, ReadFunc<V> _func) where T: SsAttrValueBase<V, KeyType>, new() where KeyType: SsKeyFrameInterface
	{
		// RefKeyIndex is restored as stored; its range is not checked against any key list here.
		var _a = new T();
		_a.Value = _func(data);
		_a.RefKeyIndex = data.ReadInt();
		return _a;
	}

	/// <summary>
	/// Writes Length, then each entry. A null array throws on Length, so every attribute array must
	/// exist before saving.
	/// </summary>
	private static void WriteSsBoolAttrValueArray(JALTAROBinaryWriter data, ref SsBoolAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsBoolAttrValue, bool, SsBoolKeyFrame>(data, n, _WriteBool);
		}
	}

	/// <summary>
	/// Unlike the key frame list readers, the array readers replace the field through out with a
	/// new array of the stored length.
	/// </summary>
	private static void ReadSsBoolAttrValueArray(JALTAROBinaryReader data, out SsBoolAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsBoolAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsBoolAttrValue, bool, SsBoolKeyFrame>(data, _ReadBool);
			_a[i] = n;
		}
	}

	/// <summary>
	/// The int attribute arrays use _WriteInt for the value part.
	/// </summary>
	private static void WriteSsIntAttrValueArray(JALTAROBinaryWriter data, ref SsIntAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsIntAttrValue, int, SsIntKeyFrame>(data, n, _WriteInt);
		}
	}

	private static void ReadSsIntAttrValueArray(JALTAROBinaryReader data, out SsIntAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsIntAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsIntAttrValue, int, SsIntKeyFrame>(data, _ReadInt);
			_a[i] = n;
		}
	}

	private static void WriteSsFloatAttrValueArray(JALTAROBinaryWriter data, ref SsFloatAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsFloatAttrValue, float, SsFloatKeyFrame>(data, n, _WriteFloat);
		}
	}

	private static void ReadSsFloatAttrValueArray(JALTAROBinaryReader data, out SsFloatAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsFloatAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsFloatAttrValue, float, SsFloatKeyFrame>(data, _ReadFloat);
			_a[i] = n;
		}
	}

	/// <summary>
	/// Point attribute values reuse WriteSsPoint, so each entry is X, Y, then RefKeyIndex.
	/// </summary>
	private static void WriteSsPointAttrValueArray(JALTAROBinaryWriter data, ref SsPointAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsPointAttrValue, SsPoint, SsPointKeyFrame>(data, n, WriteSsPoint);
		}
	}

	private static void ReadSsPointAttrValueArray(JALTAROBinaryReader data, out SsPointAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsPointAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsPointAttrValue, SsPoint, SsPointKeyFrame>(data, ReadSsPoint);
			_a[i] = n;
		}
	}

	private static void WriteSsPaletteAttrValueArray(JALTAROBinaryWriter data, ref SsPaletteAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsPaletteAttrValue, SsPaletteKeyValue, SsPaletteKeyFrame>(data, n, WriteSsPaletteKeyValue);
		}
	}

	private static void ReadSsPaletteAttrValueArray(JALTAROBinaryReader data, out SsPaletteAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsPaletteAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsPaletteAttrValue, SsPaletteKeyValue, SsPaletteKeyFrame>(data, ReadSsPaletteKeyValue);
			_a[i] = n;
		}
	}

	/// <summary>
	/// Each colour blend attribute value writes its 4 colours before RefKeyIndex.
	/// </summary>
	private static void WriteSsColorBlendAttrValueArray(JALTAROBinaryWriter data, ref SsColorBlendAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsColorBlendAttrValue, SsColorBlendKeyValue, SsColorBlendKeyFrame>(data, n, WriteSsColorBlendKeyValue);
		}
	}

	private static void ReadSsColorBlendAttrValueArray(JALTAROBinaryReader data, out SsColorBlendAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsColorBlendAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsColorBlendAttrValue, SsColorBlendKeyValue, SsColorBlendKeyFrame>(data, ReadSsColorBlendKeyValue);
			_a[i] = n;
		}
	}

	/// <summary>
	/// Vertex attribute values carry their own point count before RefKeyIndex.
	/// </summary>
	private static void WriteSsVertexAttrValueArray(JALTAROBinaryWriter data, ref SsVertexAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsVertexAttrValue, SsVertexKeyValue, SsVertexKeyFrame>(data, n, WriteSsVertexKeyValue);
		}
	}

	private static void ReadSsVertexAttrValueArray(JALTAROBinaryReader data, out SsVertexAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsVertexAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsVertexAttrValue, SsVertexKeyValue, SsVertexKeyFrame>(data, ReadSsVertexKeyValue);
			_a[i] = n;
		}
	}

	private static void WriteSsUserDataAttrValueArray(JALTAROBinaryWriter data, ref SsUserDataAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsUserDataAttrValue, SsUserDataKeyValue, SsUserDataKeyFrame>(data, n, WriteSsUserDataKeyValue);
		}
	}

	private static void ReadSsUserDataAttrValueArray(JALTAROBinaryReader data, out SsUserDataAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsUserDataAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsUserDataAttrValue, SsUserDataKeyValue, SsUserDataKeyFrame>(data, ReadSsUserDataKeyValue);
			_a[i] = n;
		}
	}

	private static void WriteSsSoundAttrValueArray(JALTAROBinaryWriter data, ref SsSoundAttrValue[] _a)
	{
		var _c = _a.Length;
		data.WriteInt(_c);
		for(var i=0; i<_c; ++i){
			var n = _a[i];
			WriteSsAttrValue<SsSoundAttrValue, SsSoundKeyValue, SsSoundKeyFrame>(data, n, WriteSsSoundKeyValue);
		}
	}

	private static void ReadSsSoundAttrValueArray(JALTAROBinaryReader data, out SsSoundAttrValue[] _a)
	{
		var _c = data.ReadInt();
		_a = new SsSoundAttrValue[_c];
		for(var i=0; i<_c; ++i){
			var n = ReadSsAttrValue<SsSoundAttrValue, SsSoundKeyValue, SsSoundKeyFrame>(data, ReadSsSoundKeyValue);
			_a[i] = n;
		}
	}

	/// <summary>
	/// Writes one part: header fields, 21 key frame lists, 21 attribute arrays in the matching
	/// order, then the attribute flags, transparency flag and frame count. ReadSsPartRes reads the
	/// same sequence, so adding, removing or reordering a line here needs the same change there.
	/// Otherwise every following field is read misaligned.
	/// </summary>
	public static void WriteSsPartRes(
		JALTAROBinaryWriter data, SsAnimation animRes, SsPartRes _a)
	{
		JALTAROSs.dbg("WriteSsPartRes 1");
		data.WriteUTF(_a.Name);
		WriteEnum<SsPartType>(data, _a.Type);
		WriteSsRect(data, _a.PicArea);
		data.WriteInt(_a.OriginX);
		data.WriteInt(_a.OriginY);
		data.WriteInt(_a.MyId);
		data.WriteInt(_a.ParentId);
		data.WriteInt(_a.ChildNum);
		data.WriteInt(_a.SrcObjId);
		WriteEnum<SsSourceObjectType>(data, _a.SrcObjType);
		WriteEnum<SsAlphaBlendOperation>(data, _a.AlphaBlendType);
		// The inheritance state is the last header field and is variable length, because it
		// carries its own count.
		WriteSsInheritanceState(data, _a.InheritState);
		// key frames
		JALTAROSs.dbg("WriteSsPartRes 2");
		// The key frame lists are passed by ref only to fit the helper signatures; the writers do
		// not reassign them.
		WriteSsFloatKeyFrameList(data, ref _a.PosXKeys);
		WriteSsFloatKeyFrameList(data, ref _a.PosYKeys);
		WriteSsFloatKeyFrameList(data, ref _a.AngleKeys);
		WriteSsFloatKeyFrameList(data, ref _a.ScaleXKeys);
		WriteSsFloatKeyFrameList(data, ref _a.ScaleYKeys);
		WriteSsFloatKeyFrameList(data, ref _a.TransKeys);
		WriteSsIntKeyFrameList(data, ref _a.PrioKeys);
		WriteSsBoolKeyFrameList(data, ref _a.FlipHKeys);
		WriteSsBoolKeyFrameList(data, ref _a.FlipVKeys);
		WriteSsBoolKeyFrameList(data, ref _a.HideKeys);
		WriteSsColorBlendKeyFrameList(data, ref _a.PartsColKeys);
		WriteSsPaletteKeyFrameList(data, ref _a.PartsPalKeys);
		WriteSsVertexKeyFrameList(data, ref _a.VertexKeys);
		WriteSsUserDataKeyFrameList(data, ref _a.UserKeys);
		WriteSsSoundKeyFrameList(data, ref _a.SoundKeys);
		WriteSsIntKeyFrameList(data, ref _a.ImageOffsetXKeys);
		WriteSsIntKeyFrameList(data, ref _a.ImageOffsetYKeys);
		WriteSsIntKeyFrameList(data, ref _a.ImageOffsetWKeys);
		WriteSsIntKeyFrameList(data, ref _a.ImageOffsetHKeys);
		WriteSsIntKeyFrameList(data, ref _a.OriginOffsetXKeys);
		WriteSsIntKeyFrameList(data, ref _a.OriginOffsetYKeys);
		// attributes
		JALTAROSs.dbg("WriteSsPartRes 3");
		// The attribute arrays follow in the same property order as the key frame lists above.
		WriteSsFloatAttrValueArray(data, ref _a.PosXValues);
		WriteSsFloatAttrValueArray(data, ref _a.PosYValues);
		WriteSsFloatAttrValueArray(data, ref _a.AngleValues);
		WriteSsFloatAttrValueArray(data, ref _a.ScaleXValues);
		WriteSsFloatAttrValueArray(data, ref _a.ScaleYValues);
		WriteSsFloatAttrValueArray(data, ref _a.TransValues);
		WriteSsIntAttrValueArray(data, ref _a.PrioValues);
		WriteSsBoolAttrValueArray(data, ref _a.FlipHValues);
		WriteSsBoolAttrValueArray(data, ref _a.FlipVValues);
		WriteSsBoolAttrValueArray(data, ref _a.HideValues);
		WriteSsColorBlendAttrValueArray(data, ref _a.PartsColValues);
		WriteSsPaletteAttrValueArray(data, ref _a.PartsPalValues);
		WriteSsVertexAttrValueArray(data, ref _a.VertexValues);
		WriteSsUserDataAttrValueArray(data, ref _a.UserValues);
		WriteSsSoundAttrValueArray(data, ref _a.SoundValues);
		WriteSsIntAttrValueArray(data, ref _a.ImageOffsetXValues);
		WriteSsIntAttrValueArray(data, ref _a.ImageOffsetYValues);
		WriteSsIntAttrValueArray(data, ref _a.ImageOffsetWValues);
		WriteSsIntAttrValueArray(data, ref _a.ImageOffsetHValues);
		WriteSsIntAttrValueArray(data, ref _a.OriginOffsetXValues);
		WriteSsIntAttrValueArray(data, ref _a.OriginOffsetYValues);
		// footer
		JALTAROSs.dbg("WriteSsPartRes 4");
		// The flags are cast to int and widened to a 64-bit long. ReadSsPartRes reads a long and
		// converts it back through Convert.ToUInt32.
		data.WriteLong((int)_a._hasAttrFlags);
		JALTAROSs.dbg("WriteSsPartRes 5");
		data.WriteBool(_a.HasTrancparency);
		data.WriteInt(_a.FrameNum);
		JALTAROSs.dbg("WriteSsPartRes end");
	}

	/// <summary>
	/// Builds a new part from the stream and links it to animRes before reading its fields.
	/// imageFile, the UVs and OrgVertices are not set here; LoadAsync sets them after this returns.
	/// </summary>
	public static SsPartRes ReadSsPartRes(JALTAROBinaryReader data, SsAnimation animRes)
	{
		JALTAROSs.ps(8, "ReadSsPartRes - PART");
		var _a = new SsPartRes();
		JALTAROSs.ps(10, "ReadSsPartRes - set anime");
		_a.AnimeRes = animRes;
		JALTAROSs.pe(10, "ReadSsPartRes - set anime");
		JALTAROSs.dbg("ReadSsPartRes 1");
		JALTAROSs.ps(10, "ReadSsPartRes - header");
		_a.Name = data.ReadUTF();
		_a.Type = ReadEnum<SsPartType>(data);
		_a.PicArea = ReadSsRect(data);
		_a.OriginX = data.ReadInt();
		_a.OriginY = data.ReadInt();
		_a.MyId = data.ReadInt();
		_a.ParentId = data.ReadInt();
		_a.ChildNum = data.ReadInt();
		_a.SrcObjId = data.ReadInt();
		_a.SrcObjType = ReadEnum<SsSourceObjectType>(data);
		_a.AlphaBlendType = ReadEnum<SsAlphaBlendOperation>(data);
		_a.InheritState = ReadSsInheritanceState(data);
		JALTAROSs.pe(10, "ReadSsPartRes - header");
		JALTAROSs.dbg("ReadSsPartRes 2");
		JALTAROSs.ps(11, "ReadSsPartRes -- part array");
		// key frames
		JALTAROSs.ps(10, "ReadSsPartRes - key frames");
		// Each key frame list is appended to the list the new part already holds, so these fields
		// must be non-null right after construction.
		ReadSsFloatKeyFrameList(data, ref _a.PosXKeys);
		ReadSsFloatKeyFrameList(data, ref _a.PosYKeys);
		ReadSsFloatKeyFrameList(data, ref _a.AngleKeys);
		ReadSsFloatKeyFrameList(data, ref _a.ScaleXKeys);
		ReadSsFloatKeyFrameList(data, ref _a.ScaleYKeys);
		ReadSsFloatKeyFrameList(data, ref _a.TransKeys);
		ReadSsIntKeyFrameList(data, ref _a.PrioKeys);
		ReadSsBoolKeyFrameList(data, ref _a.FlipHKeys);
		ReadSsBoolKeyFrameList(data, ref _a.FlipVKeys);
		ReadSsBoolKeyFrameList(data, ref _a.HideKeys);
		ReadSsColorBlendKeyFrameList(data, ref _a.PartsColKeys);
		ReadSsPaletteKeyFrameList(data, ref _a.PartsPalKeys);
		ReadSsVertexKeyFrameList(data, ref _a.VertexKeys);
		ReadSsUserDataKeyFrameList(data, ref _a.UserKeys);
		ReadSsSoundKeyFrameList(data, ref _a.SoundKeys);
		ReadSsIntKeyFrameList(data, ref _a.ImageOffsetXKeys);
		ReadSsIntKeyFrameList(data, ref _a.ImageOffsetYKeys);
		ReadSsIntKeyFrameList(data, ref _a.ImageOffsetWKeys);
		ReadSsIntKeyFrameList(data, ref _a.ImageOffsetHKeys);
		ReadSsIntKeyFrameList(data, ref _a.OriginOffsetXKeys);
		ReadSsIntKeyFrameList(data, ref _a.OriginOffsetYKeys);
		JALTAROSs.pe(10, "ReadSsPartRes - key frames");
		// attributtes
		JALTAROSs.dbg("ReadSsPartRes 3");
		JALTAROSs.ps(10, "ReadSsPartRes - attributes");
		// The attribute arrays are replaced outright through out, whatever the new part held
		// before.
		ReadSsFloatAttrValueArray(data, out _a.PosXValues);
		ReadSsFloatAttrValueArray(data, out _a.PosYValues);
		ReadSsFloatAttrValueArray(data, out _a.AngleValues);
		ReadSsFloatAttrValueArray(data, out _a.ScaleXValues);
		ReadSsFloatAttrValueArray(data, out _a.ScaleYValues);
		ReadSsFloatAttrValueArray(data, out _a.TransValues);
		ReadSsIntAttrValueArray(data, out _a.PrioValues);
		ReadSsBoolAttrValueArray(data, out _a.FlipHValues);
		ReadSsBoolAttrValueArray(data, out _a.FlipVValues);
		ReadSsBoolAttrValueArray(data, out _a.HideValues);
		ReadSsColorBlendAttrValueArray(data, out _a.PartsColValues);
		ReadSsPaletteAttrValueArray(data, out _a.PartsPalValues);
		ReadSsVertexAttrValueArray(data, out _a.VertexValues);
		ReadSsUserDataAttrValueArray(data, out _a.UserValues);
		ReadSsSoundAttrValueArray(data, out _a.SoundValues);
		ReadSsIntAttrValueArray(data, out _a.ImageOffsetXValues);
		ReadSsIntAttrValueArray(data, out _a.ImageOffsetYValues);
		ReadSsIntAttrValueArray(data, out _a.ImageOffsetWValues);
		ReadSsIntAttrValueArray(data, out _a.ImageOffsetHValues);
		ReadSsIntAttrValueArray(data, out _a.OriginOffsetXValues);
		ReadSsIntAttrValueArray(data, out _a.OriginOffsetYValues);
		JALTAROSs.pe(10, "ReadSsPartRes - attributes");
		JALTAROSs.pe(11, "ReadSsPartRes -- part array");
		// footer
		JALTAROSs.dbg("ReadSsPartRes 4");
		JALTAROSs.ps(10, "ReadSsPartRes - footer");
		// Reverses the write: the long is converted to uint, then cast to SsKeyAttrFlags.
		_a._hasAttrFlags = (SsKeyAttrFlags)Convert.ToUInt32(data.ReadLong());
		JALTAROSs.dbg("ReadSsPartRes 5");
		_a.HasTrancparency = data.ReadBool();
		_a.FrameNum = data.ReadInt();
		JALTAROSs.pe(10, "ReadSsPartRes - footer");
		JALTAROSs.dbg("ReadSsPartRes end");
		JALTAROSs.pe(8, "ReadSsPartRes - PART");
		return _a;
	}
}
