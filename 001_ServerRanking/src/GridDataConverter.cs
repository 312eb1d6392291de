/*
 * Converts a GridData into a nested dictionary tree that MiniJSON can serialize, and rebuilds a
 * GridData from such a decoded tree. ConvertTo walks the grid row by row and keys each cell by its
 * flat index y * width + x. Under that key it stores the cell's Tile, its AttributeTile chain as
 * dictionaries nested through "Next", and its TileInfo after a serialize-then-decode round trip.
 * ConvertFrom reads Width and Height first, then looks up the same flat keys, skips cells that are
 * missing or not dictionaries, and sets each part back onto a new grid. Both directions must agree
 * on key names and on the flat index.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GridDataのコンバータ
/// </summary>
public class GridDataConverter : IMiniJSONConverter
{
	public GridDataConverter() {}
	
	/// <summary>
	/// Null becomes an empty string; any other value uses its ToString text.
	/// </summary>
	private static string ToSS(object obj)
	{
		return obj == null ? string.Empty : obj.ToString();
	}
	
	/// <summary>
	/// Parses the object's text as a member of enum T; text that matches no member makes Enum.Parse
	/// throw, and ConvertFrom lets that exception propagate to its caller.
	/// </summary>
	private static T GetEnumValue<T>(object obj)
	{
		return (T)Enum.Parse(typeof(T), ToSS(obj));
	}

	/// <summary>
	/// objをシリアライズ可能な型に変換して返す
	/// </summary>
	public object ConvertTo(object obj)
	{
		// Any object that is not a GridData, including null, yields null.
		GridData gridData = obj as GridData;
		if(gridData == null) return null;
		
		// A SortedDictionary keeps the output key order the same on every run; keys compare as
		// strings, so "10" comes before "2".
		IDictionary<string, object> dict = new SortedDictionary<string, object>();
		
		int width = gridData.Width;
		int height = gridData.Height;
		dict["Width"] = width;
		dict["Height"] = height;
		
		for(int y = 0;y < height;++y) {
			for(int x = 0;x < width;++x) {
				// Row-major flat index: in a grid 9 cells wide, the cell at x=3, y=2 gets the key
				// "21" (2*9+3).
				string itemKey = string.Empty + (y * width + x);
				IDictionary<string, object> item = new Dictionary<string, object>();
				
				item["X"] = x;
				item["Y"] = y;
				
				Tile tile = gridData.GetTile(x, y);
				// An empty cell is written as an explicit null, so the key is still present in the
				// output.
				if(tile == null) {
					item["Tile"] = null;
				}
				else {
					IDictionary<string, object> tileObj = new Dictionary<string, object>();
					tileObj["Kind"] = tile.Kind.ToString();
					tileObj["Form"] = tile.Form.ToString();
					item["Tile"] = tileObj;
				}
				
				AttributeTile attributeTile = gridData.GetAttributeTile(x, y);
				if(attributeTile == null) {
					item["AttributeTile"] = null;
				}
				else {
					// Flattens the linked list into nested dictionaries: attributeTileObj stays
					// the head that is stored, while tileObj advances to the newest node.
					IDictionary<string, object> attributeTileObj = new Dictionary<string, object>();
					IDictionary<string, object> tileObj = attributeTileObj;
					IAttributeTile currentTile = attributeTile;
					while(currentTile != null) {
						tileObj["Kind"] = currentTile.Kind.ToString();
						tileObj["Form"] = currentTile.Form.ToString();
						currentTile = currentTile.Next;
						// A child dictionary is created only when another link follows, so the
						// last node has no "Next" key; a chain A->B becomes {Kind, Form,
						// Next:{Kind, Form}}.
						if(currentTile != null) {
							IDictionary<string, object> nextTileObj = tileObj;
							tileObj = new Dictionary<string, object>();
							nextTileObj["Next"] = tileObj;
						}
					}
					item["AttributeTile"] = attributeTileObj;
				}
				
				TileInfo tileInfo = gridData.GetTileInfo(x, y);
				if(tileInfo == null) {
					item["TileInfo"] = null;
				}
				else {
					// TileInfo is serialized with no custom converters and decoded straight back,
					// which gives it the same generic dictionary form as the rest of the tree.
					string text = new MiniJSONSerializer(null).Serialize(tileInfo);
					item["TileInfo"] = MiniJSON.jsonDecode(text, true);
				}
				
				dict[itemKey] = item;
			}
		}
		
		return dict;
    }
    
	/// <summary>
	/// objをオブジェクトに変換してオブジェクトを返す
	/// </summary>
	public object ConvertFrom(object json)
	{
		// Expects the decoded form of ConvertTo's output; anything that is not an IDictionary
		// yields null.
		IDictionary map = json as IDictionary;
		if(map == null) return null;
		
		object obj;
		int width = 0;
		int height = 0;
		// A missing dimension stays 0, which leaves the loops below empty and returns an empty
		// grid.
		if(map.Contains("Width")) {
			width = System.Convert.ToInt32(map["Width"]);
		}
		if(map.Contains("Height")) {
			height = System.Convert.ToInt32(map["Height"]);
		}
		GridData gridData = new GridData(width, height);
		
		for(int y = 0;y < height;++y) {
			for(int x = 0;x < width;++x) {
				string itemKey = string.Empty + (y * width + x);
				// A missing key or a value that is not a dictionary leaves that cell untouched on
				// the new grid.
				if(map.Contains(itemKey)) {
					if((obj = map[itemKey]) is IDictionary) {
						IDictionary item = obj as IDictionary;
						
						// The stored X and Y are read here, but SetTile and the other setters
						// below use the loop's x and y.
						int itemX = 0;
						int itemY = 0;
						if(item.Contains("X")) {
							itemX = System.Convert.ToInt32(item["X"]);
						}
						if(item.Contains("Y")) {
							itemY = System.Convert.ToInt32(item["Y"]);
						}
						
						if(item.Contains("Tile")) {
							// A null Tile, which ConvertTo writes for empty cells, fails the
							// IDictionary test and sets nothing.
							if((obj = item["Tile"]) is IDictionary) {
								IDictionary tileObj = obj as IDictionary;
								Def.TILE_KIND itemKind = GetEnumValue<Def.TILE_KIND>(tileObj["Kind"]);
								Def.TILE_FORM itemForm = GetEnumValue<Def.TILE_FORM>(tileObj["Form"]);
								gridData.SetTile(x, y, new Tile(itemKind, itemForm));
							}
						}
						
						if(item.Contains("AttributeTile")) {
							if((obj = item["AttributeTile"]) is IDictionary) {
								IDictionary attributeTileObj = obj as IDictionary;
								IDictionary tileObj = attributeTileObj;
								// S holds the head of the rebuilt chain, and E holds the previous
								// link so that each new node can be attached to it.
								AttributeTile tmpAttributeTileS = null;
								AttributeTile tmpAttributeTileE = null;
								while(tileObj != null) {
									Def.TILE_KIND itemKind = GetEnumValue<Def.TILE_KIND>(tileObj["Kind"]);
									Def.TILE_FORM itemForm = GetEnumValue<Def.TILE_FORM>(tileObj["Form"]);
									AttributeTile attributeTile = new AttributeTile(itemKind, itemForm);
									if(tmpAttributeTileS == null) {
										tmpAttributeTileS = attributeTile;
									}
									if(tmpAttributeTileE != null) {
										tmpAttributeTileE.Next = attributeTile;
									}
									// The loop ends at the first node without "Next"; a "Next"
									// value that is not a dictionary becomes null through the
									// as-cast, and the while condition then stops the loop.
									if(tileObj.Contains("Next")) {
										tmpAttributeTileE = attributeTile;
										tileObj = tileObj["Next"] as IDictionary;
									}
									else {
										break;
									}
								}
								gridData.SetAttributeTile(x, y, tmpAttributeTileS);
							}
						}
						
						if(item.Contains("TileInfo")) {
							if((obj = item["TileInfo"]) is IDictionary) {
								IDictionary tileInfoObj = obj as IDictionary;
								// Each field is copied only when it is present with the expected
								// JSON type; numbers are expected as double and are truncated
								// toward zero by the cast.
								TileInfo tileInfo = new TileInfo();
								var itemStocks = new List<Def.TILE_KIND>();
								
								if(tileInfoObj.Contains("Stocks")) {
									if((obj = tileInfoObj["Stocks"]) is IList) {
										IList stockList = obj as IList;
										if(stockList != null && stockList.Count > 0) {
											// Each stock entry must be a string that names a
											// TILE_KIND.
											foreach(string itemStock in stockList) {
												itemStocks.Add((Def.TILE_KIND)Enum.Parse(typeof(Def.TILE_KIND), itemStock));
											}
										}
									}
								}

								if (tileInfoObj.Contains("TimerRemain")) {
									if ((obj = tileInfoObj ["TimerRemain"]) is double) {
										double timerd = (double)obj;
										int timeri = (int)timerd;
										
										// A value of -1 is skipped and TimerRemain keeps what the
										// TileInfo constructor set; 12.0 assigns 12, while -1.0
										// changes nothing.
										if(timeri != -1)
										{
											tileInfo.TimerRemain = timeri;
										}
									}
								}

								if (tileInfoObj.Contains("TileAttribute_FIND")) {
									if ((obj = tileInfoObj["TileAttribute_FIND"]) is bool) {
										var TileAttribute_FIND = (bool)obj;
										tileInfo.TileAttribute_FIND = TileAttribute_FIND;
									}
								}
								
								if (tileInfoObj.Contains("FindType")) {
									if ((obj = tileInfoObj ["FindType"]) is string) {
										var FindType = (string)obj;
										var i_obj = (Def.TILE_KIND)Enum.Parse (typeof(Def.TILE_KIND), FindType);
										tileInfo.FindType = i_obj;
									}
								}

								if (tileInfoObj.Contains("FindImageName")) {
									if ((obj = tileInfoObj ["FindImageName"]) is double) {
										double timerd = (double)obj;
										int timeri = (int)timerd;
										tileInfo.FindImageName = timeri;
									}
								}
								if (tileInfoObj.Contains("FindSizeX")) {
									if ((obj = tileInfoObj ["FindSizeX"]) is double) {
										double timerd = (double)obj;
										int timeri = (int)timerd;
										tileInfo.FindSizeX = timeri;
									}
								}
								if (tileInfoObj.Contains("FindSizeY")) {
									if ((obj = tileInfoObj ["FindSizeY"]) is double) {
										double timerd = (double)obj;
										int timeri = (int)timerd;
										tileInfo.FindSizeY = timeri;
									}
								}
								if (tileInfoObj.Contains("FindRotate")) {
									if ((obj = tileInfoObj ["FindRotate"]) is double) {
										double timerd = (double)obj;
										int timeri = (int)timerd;
										tileInfo.FindRotate = timeri;
									}
								}

								if (tileInfoObj.Contains("TileAttribute_LEMONADE")) {
									if ((obj = tileInfoObj ["TileAttribute_LEMONADE"]) is bool) {
										var TileAttribute_LEMONADE = (bool)obj;
										tileInfo.TileAttribute_LEMONADE= TileAttribute_LEMONADE;
									}
								}
								if (tileInfoObj.Contains("TileAttribute_SECRET_CANDY")) {
									if ((obj = tileInfoObj ["TileAttribute_SECRET_CANDY"]) is bool) {
										var TileAttribute_SECRET_CANDY = (bool)obj;
										tileInfo.TileAttribute_SECRET_CANDY= TileAttribute_SECRET_CANDY;
									}
								}

								if (tileInfoObj.Contains ("SecretCandyKind")) {
									if ((obj = tileInfoObj ["SecretCandyKind"]) is string) {
										var SecretCandyKind = (string)obj;
										var i_obj = (Def.SECRET_CANDY_KIND)Enum.Parse (typeof(Def.SECRET_CANDY_KIND), SecretCandyKind);
										tileInfo.SecretCandyKind = i_obj;
									}
								}
								if (tileInfoObj.Contains ("TileAttribute_BOSS")) {
									if ((obj = tileInfoObj ["TileAttribute_BOSS"]) is bool) {
										var TileAttribute_BOSS = (bool)obj;
										tileInfo.TileAttribute_BOSS = TileAttribute_BOSS;
									}
								}

								if (tileInfoObj.Contains ("TileAttribute_CLOUD")) {
									if ((obj = tileInfoObj ["TileAttribute_CLOUD"]) is bool) {
										var TileAttribute_CLOUD = (bool)obj;
										tileInfo.TileAttribute_CLOUD = TileAttribute_CLOUD;
									}
								}
								if (tileInfoObj.Contains ("CloudType")) {
									if ((obj = tileInfoObj ["CloudType"]) is string) {
										var CloudType = (string)obj;
										var i_obj = (Def.CLOUD_TYPE)Enum.Parse (typeof(Def.CLOUD_TYPE), CloudType);
										tileInfo.CloudType = i_obj;
									}
								}
								if (tileInfoObj.Contains ("CloudMoveType")) {
									if ((obj = tileInfoObj ["CloudMoveType"]) is string) {
										var CloudMoveType = (string)obj;
										var i_obj = (Def.GIMMICK_MOVE_TYPE)Enum.Parse (typeof(Def.GIMMICK_MOVE_TYPE), CloudMoveType);
										tileInfo.CloudMoveType = i_obj;
									}
								}
								if (tileInfoObj.Contains ("CloudMoveNum")) {
									if ((obj = tileInfoObj ["CloudMoveNum"]) is double) {
										double timerd = (double)obj;
										int timeri = (int)timerd;
										tileInfo.CloudMoveNum = timeri;
									}
								}

								if (tileInfoObj.Contains ("AddMoveNum")) {
									if ((obj = tileInfoObj ["AddMoveNum"]) is double) {
										double timerd = (double)obj;
										int timeri = (int)timerd;
										// AddMoveNum follows the same rule, where -1 leaves the
										// constructor's value in place.
										if(timeri != -1)
										{
											tileInfo.AddMoveNum = timeri;
										}
									}
								}

								if (tileInfoObj.Contains ("TileAttribute")) {
									if ((obj = tileInfoObj ["TileAttribute"]) is string) {
										var TileAttribute = (string)obj;
										var i_obj = (Def.TILE_INFO_TYPE)Enum.Parse (typeof(Def.TILE_INFO_TYPE), TileAttribute);
										tileInfo.TileAttribute = i_obj;
									}
								}
								if (tileInfoObj.Contains ("BeltWarp")) {
									if ((obj = tileInfoObj ["BeltWarp"]) is double) {
										double timerd = (double)obj;
										// BeltWarp is narrowed to short before the -1 check, so
										// 7.0 assigns 7 and -1.0 is skipped.
										short timeri = (short)timerd;
										if(timeri != -1)
										{
											tileInfo.BeltWarp = timeri;
										}
									}
								}

								// Stocks is always replaced, with an empty list when the key was
								// absent or held no entries.
								tileInfo.Stocks = itemStocks;
								gridData.SetTileInfo(x, y, tileInfo);
							}
						}
					}
				}
			}
		}
		
		return gridData;
    }
}
