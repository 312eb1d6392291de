/*
 * Holds one skin's layout data: four colours, four offsets, and display names and background
 * locations. deserialize reads all of it from a binary reader. Colours arrive as "r,g,b" strings
 * in the 0 to 255 range and are scaled to Unity's 0 to 1 range.
 */
using System;
using UnityEngine;

public class SkinData
{
	public short index;
	public string upBgSpriteName;
	public Color panelColor;
	public Color edgeColor;
	public Color characterColor;
	public Color characterCrisisColor;
	public float boadtOffsetX;
	public float boadtOffsetY;
	public float scoreLabelOffsetX;
	public float scoreLabelOffsetY;

	public string name;
	public string nameEN;
	public string bgUrl;
	public string bgPath;

	public SkinData()
	{
		index					= 0;
		// characterCrisisColor is not set here, so it stays default(Color), all components zero,
		// until deserialize runs.
		panelColor				= new Color();
		edgeColor				= new Color();
		characterColor			= new Color();
	}

	public void deserialize(JALTAROBinaryReader stream)
	{
		this.index					= stream.ReadShort();
		this.upBgSpriteName			= stream.ReadUTF();
		string colorRgb				= stream.ReadUTF();
		// Example: "255,128,0" becomes Color(1.0, about 0.502, 0.0), and Unity's three-argument
		// Color sets alpha to 1. Fewer than three parts throws IndexOutOfRangeException; extra
		// parts are ignored.
		string[] colorKotos			= colorRgb.Split(',');
		this.panelColor				= new Color(float.Parse(colorKotos[0])/255.0f, 
												float.Parse(colorKotos[1])/255.0f,
												float.Parse(colorKotos[2])/255.0f);
		colorRgb					= stream.ReadUTF();
		colorKotos					= colorRgb.Split(',');
		this.edgeColor				= new Color(float.Parse(colorKotos[0])/255.0f, 
												float.Parse(colorKotos[1])/255.0f,
												float.Parse(colorKotos[2])/255.0f);
		colorRgb					= stream.ReadUTF();
		colorKotos					= colorRgb.Split(',');
		this.characterColor			= new Color(float.Parse(colorKotos[0])/255.0f, 
												float.Parse(colorKotos[1])/255.0f,
												float.Parse(colorKotos[2])/255.0f);
		colorRgb					= stream.ReadUTF();
		colorKotos					= colorRgb.Split(',');
		this.characterCrisisColor	= new Color(float.Parse(colorKotos[0])/255.0f, 
												float.Parse(colorKotos[1])/255.0f,
												float.Parse(colorKotos[2])/255.0f);

		// Offsets travel as shorts and are widened to float.
		this.boadtOffsetX			= (float)stream.ReadShort();
		this.boadtOffsetY			= (float)stream.ReadShort();
		this.scoreLabelOffsetX		= (float)stream.ReadShort();
		this.scoreLabelOffsetY		= (float)stream.ReadShort();

		// The last four UTF strings are, in order, name, nameEN, bgUrl and bgPath; the local
		// variable is reused for each.
		string name					= stream.ReadUTF();
		this.name					= name;

		name					= stream.ReadUTF();
		this.nameEN				= name;

		name					= stream.ReadUTF();
		this.bgUrl				= name;

		name					= stream.ReadUTF();
		this.bgPath				= name;
	}
}
