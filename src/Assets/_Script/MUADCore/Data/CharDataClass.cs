/*
 * Turns script command arguments, each a list of "key=value" strings, into typed settings objects
 * for character display, shake, move, entry, fade, background, BGM, sound effect, jump and emotion
 * commands. Each class pairs a constructor that sets defaults with a static Create method. That
 * method builds a fresh instance, then walks the entries in order and overwrites a field only when
 * its key is recognized and, for numbers and booleans, when the value parses. Unknown keys are
 * ignored, and a repeated key leaves the last successfully parsed value. Name and voice lists are
 * split on '&'.
 */
namespace MUADCommand
{
	using System.Collections.Generic;

	/// <summary>
	/// Char data.
	/// </summary>
	public class CharData
	{
		/// <summary>
		/// These fields keep the constructor defaults unless CreateCharData finds a matching key.
		/// String fields start empty rather than null.
		/// </summary>
		public string fakeName;
		public string pos;
		public string face;
		public string color;
		public string costume;

		public string anim;
		public List<string> voiceList;
		public float talkSpeed;

		public bool isShake;
		public bool isWait;
		public bool isNext;
		public bool isDummy;

		/// <summary>
		/// The mode.
		/// </summary>
		public enum Mode
		{
			normal,
			quick
		};
		public Mode mode;

		/// <summary>
		/// The caller supplies talkspeed, and a "talkSpeed" entry can override it later. isWait
		/// starts true while the other flags start false. mode is left at normal, the first enum
		/// member.
		/// </summary>
		public CharData( float talkspeed )
		{
			this.fakeName = string.Empty;
			this.pos = string.Empty;
			this.face = string.Empty;

			this.color = string.Empty;
			this.costume = string.Empty;

			this.talkSpeed = talkspeed;
			this.isShake = false;
			this.isWait = true;
			this.isNext = false;
			this.isDummy = false;

			this.anim = string.Empty;
			this.voiceList = new List<string>();
		}

		/// <summary>
		/// Unlike the other parsers, this one keeps spaces inside values. It only trims leading and
		/// trailing half-width and full-width spaces on each side of '='. Keys are matched
		/// case-sensitively.
		/// </summary>
		public static CharData CreateCharData( List<string> data, float talkspeed )
		{
			CharData cd = new CharData( talkspeed );

			bool b;
			float f;
			foreach ( var str in data )
			{
				// MUADManager.ReplaceAny is given the ASCII and full-width equals signs, with '='
				// as the target, before the split below, which recognizes only the ASCII one.
				string _str = MUADManager.ReplaceAny( str, "=＝", "=" );
				List<string> strList = new List<string>();

				// Empty pieces are dropped, so "a==b" yields ["a","b"]. A piece made only of
				// spaces is also dropped below.
				List<string> tmpList = new List<string>( _str.Split( '=' ) );
				foreach ( var s in tmpList )
				{
					if ( s == string.Empty )
					{
						continue;
					}

					// Trace: "fakeName = Foo Bar " splits into "fakeName " and " Foo Bar ", which
					// trim to "fakeName" and "Foo Bar".
					string tmp = s;
					// 後尾の空白をなくす
					while ( tmp[tmp.Length - 1].ToString() == " " || tmp[tmp.Length - 1].ToString() == "　" )
					{
						tmp = tmp.Remove( tmp.Length - 1 , 1 );
						
						// Ends the loop when the piece was all spaces, since indexing
						// tmp[tmp.Length - 1] on an empty string would throw. The check after the
						// loop then skips the piece.
						if ( tmp.Length == 0 )
						{
							break;
						}
					}
					if ( tmp.Length == 0 )
					{
						continue;
					}

					// 先頭の空白をなくす
					while ( tmp[0].ToString() == " " || tmp[0].ToString() == "　" )
					{
						// No length check is needed here: after the trailing trim the last
						// character is not a space, so this loop stops before the string empties.
						tmp = tmp.Remove( 0 , 1 );
					}

					strList.Add( tmp );
				}

				// Each entry must produce a key and, for the keys handled below, a value. With
				// fewer pieces, indexing strList throws.
				switch ( strList[0] )
				{
					case "fakeName":
						cd.fakeName = strList[1];
						break;

					case "pos":
						cd.pos = strList[1];
						break;

					case "face":
						cd.face = strList[1];
						break;

					case "color":
						cd.color = strList[1];
						break;

					case "costume":
						cd.costume = strList[1];
						break;

					case "voice":
						// Replaces the whole list rather than appending, so only the last "voice"
						// entry counts.
						cd.voiceList = cd.CreateVoiceList( strList[1] );
						break;

					case "talkSpeed":
						// A value that fails to parse leaves talkSpeed as it was. For example,
						// "talkSpeed=fast" keeps the constructor value.
						if ( float.TryParse( strList[1], out f ) )
						{
							cd.talkSpeed = f;
						}
						break;

					case "isShake":
						// bool.TryParse accepts "true" or "false" in any letter case. Anything
						// else, such as "1" or "yes", leaves the flag unchanged.
						if ( bool.TryParse( strList[1], out b ) )
						{
							cd.isShake = b;
						}
						break;
						
					case "isWait":
						if ( bool.TryParse( strList[1], out b ) )
						{
							cd.isWait = b;
						}
						break;

					case "isNext":
						if ( bool.TryParse( strList[1], out b ) )
						{
							cd.isNext = b;
						}
						break;
						
					case "isDummy":
						if ( bool.TryParse( strList[1], out b ) )
						{
							cd.isDummy = b;
						}
						break;

					case "anim":
						cd.anim = strList[1];
						break;
						
					case "mode":
						// UUExt.ParseForEnum is given Mode.normal as the fallback value.
						cd.mode = UUExt.ParseForEnum<Mode>( strList[1], Mode.normal );
						break;
						
					default:
						break;
				}
			}

			return cd;
		}

		/// <summary>
		/// Splits on '&amp;' after passing the ASCII and full-width ampersands to
		/// MUADManager.ReplaceAny. Empty pieces are kept, so "a&amp;&amp;b" gives ["a","","b"] and
		/// "" gives one empty entry.
		/// </summary>
		private List<string> CreateVoiceList( string text )
		{
			text = MUADManager.ReplaceAny( text, "&＆", "&" );
			List<string> list = new List<string>( text.Split( '&' ) );
			return list;
		}
	}

	// =====================================================================
	/// <summary>
	/// Shake data.
	/// </summary>
	public class ShakeData
	{
		public List<string> nameList;
		public string type;
		public float power;
		public float time;
		public bool isWait;
		public bool isNext;
		
		/// <summary>
		/// These defaults apply for any key the data omits: type "width", power 10, time 1, not
		/// waiting, and isNext true.
		/// </summary>
		public ShakeData()
		{
			this.nameList	= new List<string>();
			this.type		= "width";
			this.power		= 10f;
			this.time		= 1f;
			this.isWait		= false;
			this.isNext		= true;
		}
		
		public static ShakeData CreateShakeData( List<string> data )
		{
			ShakeData sd = new ShakeData();
			
			bool b;
			float f;
			foreach ( var str in data )
			{
				// Every half-width space is removed, including inside values, so "name = A B"
				// becomes "name=AB"; full-width spaces are kept. Only the first two pieces are
				// read, so "type=a=b" sets "a".
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				switch ( strList[0] )
				{
					case "name":
						// A later "name" entry replaces the earlier list instead of extending it.
						sd.nameList	= sd.CreateNameList( strList[1] );
						break;

					case "type":
						sd.type = strList[1];
						break;

					case "power":
						if ( float.TryParse( strList[1], out f ) )
						{
							sd.power = f;
						}
						break;

					case "time":
						if ( float.TryParse( strList[1], out f ) )
						{
							sd.time = f;
						}
						break;

					case "isWait":
						if ( bool.TryParse( strList[1], out b ) )
						{
							sd.isWait = b;
						}
						break;
						
					case "isNext":
						if ( bool.TryParse( strList[1], out b ) )
						{
							sd.isNext = b;
						}
						break;

					default:
						break;
				}
			}
			
			return sd;
		}
		
		/// <summary>
		/// Uses the same '&amp;' splitting as CharData's voice list, keeping empty pieces.
		/// </summary>
		private List<string> CreateNameList( string text )
		{
			text = MUADManager.ReplaceAny( text, "&＆", "&" );
			List<string> list = new List<string>( text.Split( '&' ) );
			return list;
		}
	}
	
	// =====================================================================
	/// <summary>
	/// Move data.
	/// </summary>
	public class MoveData
	{
		public string name;
		public string pos;
		public float time;
		public bool isWait;
		public bool isNext;

		/// <summary>
		/// Unlike ShakeData, a move waits by default (isWait is true).
		/// </summary>
		public MoveData()
		{
			this.name = string.Empty;
			this.pos = string.Empty;
			this.time = 1f;
			this.isWait = true;
			this.isNext = true;
		}

		/// <summary>
		/// Uses the same space stripping and key=value reading as CreateShakeData. "name" and "pos"
		/// are stored as raw strings.
		/// </summary>
		public static MoveData CreateMoveData( List<string> data )
		{
			MoveData md = new MoveData();
			
			bool b;
			float f;
			foreach ( var str in data )
			{
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				switch ( strList[0] )
				{
					case "name":
						md.name = strList[1];
						break;

					case "pos":
						md.pos = strList[1];
						break;

					case "time":
						if ( float.TryParse( strList[1], out f ) )
						{
							md.time = f;
						}
						break;

					case "isWait":
						if ( bool.TryParse( strList[1], out b ) )
						{
							md.isWait = b;
						}
						break;
						
					case "isNext":
						if ( bool.TryParse( strList[1], out b ) )
						{
							md.isNext = b;
						}
						break;
						
					default:
						break;
				}
			}
			
			return md;
		}
	}
	
	// =====================================================================
	public class InData
	{
		public string trueName;
		public string fakeName;
		public string pos;
		public string face;
		public string color;
		public string costume;
		public string anim;
		public bool isWait;
		public bool isNext;

		/// <summary>
		/// Defaults are no waiting and isNext true, with every string empty.
		/// </summary>
		public InData()
		{
			this.trueName	= string.Empty;
			this.fakeName	= string.Empty;
			this.pos		= string.Empty;
			this.face		= string.Empty;
			this.color		= string.Empty;
			this.costume	= string.Empty;
			this.anim		= string.Empty;
			this.isWait		= false;
			this.isNext		= true;
		}

		public static InData CreateInData( List<string> data )
		{
			InData id = new InData();
			
			bool b;
			foreach ( var str in data )
			{
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				switch ( strList[0] )
				{
					case "name":
						// The script key "name" fills trueName, while "fakeName" has its own key.
						id.trueName = strList[1];
						break;

					case "fakeName":
						id.fakeName = strList[1];
						break;

					case "pos":
						id.pos = strList[1];
						break;

					case "face":
						id.face = strList[1];
						break;

					case "color":
						id.color = strList[1];
						break;

					case "costume":
						id.costume = strList[1];
						break;

					case "isWait":
						if ( bool.TryParse( strList[1], out b ) )
						{
							id.isWait = b;
						}
						break;
						
					case "isNext":
						if ( bool.TryParse( strList[1], out b ) )
						{
							id.isNext = b;
						}
						break;
					case "anim":
						id.anim = strList[1];
						break;
					default:
						break;
				}
			}
			return id;
		}
	}

	// =====================================================================
	public class FadeData
	{
		public List<string> nameList;
		public string type;
		public float time;
		public bool isWait;
		public bool isNext;
		
		/// <summary>
		/// Defaults are type "in", time 0.2, no waiting, and isNext true.
		/// </summary>
		public FadeData()
		{
			this.nameList	= new List<string>();
			this.type		= "in";
			this.time		= 0.2f;
			this.isWait		= false;
			this.isNext		= true;
		}

		public static FadeData CreateFadeData( List<string> data )
		{
			FadeData fd = new FadeData();
			
			bool b;
			float f;
			foreach ( var str in data )
			{
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				switch ( strList[0] )
				{
					case "name":
						// A later "name" entry replaces the whole list.
						fd.nameList	= fd.CreateNameList( strList[1] );
						break;

					case "type":
						fd.type = strList[1];
						break;

					case "time":
						if ( float.TryParse( strList[1], out f ) )
						{
							fd.time = f;
						}
						break;

					case "isWait":
						if ( bool.TryParse( strList[1], out b ) )
						{
							fd.isWait = b;
						}
						break;
						
					case "isNext":
						if ( bool.TryParse( strList[1], out b ) )
						{
							fd.isNext = b;
						}
						break;

					default:
						break;
				}
			}

			return fd;
		}

		private List<string> CreateNameList( string text )
		{
			text = MUADManager.ReplaceAny( text, "&＆", "&" );
			List<string> list = new List<string>( text.Split( '&' ) );
			return list;
		}
	}

	// =====================================================================
	public class BackGroundData
	{
		public string bgName;
		public string place;
		public enum FADE_TYPE {
			FADE,
			CROSS_FADE,
			Length
		}
		public FADE_TYPE type;

		public UnityEngine.Material mat;
		public float fadeSpeed;
		public bool isWait;
		public bool isNext;
		public bool isDeleteChara;

		/// <summary>
		/// Defaults are a cross-fade, no material, fadeSpeed 0.2, waiting, continuing, and deleting
		/// characters.
		/// </summary>
		public BackGroundData()
		{
			this.bgName = string.Empty;
			this.place = string.Empty;
			this.type = FADE_TYPE.CROSS_FADE;
			this.mat = null;
			this.fadeSpeed = 0.2f;
			this.isWait = true;
			this.isNext = true;
			this.isDeleteChara = true;
		}

		/// <summary>
		/// colorContainer must have run its Start, which builds its lookup table, before a "color"
		/// entry is parsed.
		/// </summary>
		public static BackGroundData CreateBackGroundData( List<string> data, MUADColorContainer colorContainer )
		{
			BackGroundData bgd = new BackGroundData();

			UnityEngine.Material mat;
			bool b;
			float f;

			foreach ( var str in data )
			{
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				// Only the key is lowercased, so "fadeSpeed" and "FADESPEED" both match the
				// lowercase cases below. Values keep their case.
				strList[0] = strList[0].ToLower();
				switch ( strList[0] )
				{
					case "name":
						bgd.bgName = strList[1];
						break;

					case "place":
						bgd.place = strList[1];
						break;

					case "type":
						bgd.type = GetFadeType( strList[1] );
						break;

					case "color":
						// GetMaterialColor returns a new Material copy, so each BackGroundData
						// holds its own instance. An unknown color name yields a copy of the
						// default material.
						if ( ( mat = colorContainer.GetMaterialColor( strList[1] ) ) != null )
						{
							bgd.mat = mat;
						}
						break;

					case "fadespeed":
						if ( float.TryParse( strList[1], out f ) )
						{
							bgd.fadeSpeed = f;
						}
						break;
					case "isnext":
						if ( bool.TryParse( strList[1], out b ) )
						{
							bgd.isNext = b;
						}
						break;
					case "isdeletechara":
						if ( bool.TryParse( strList[1], out b ) )
						{
							bgd.isDeleteChara = b;
						}
						break;
					default:
						break;
				}
			}

			return bgd;
		}

		/// <summary>
		/// The value is matched case-sensitively. "fade" gives FADE, while "crossFade" and every
		/// other string, including "Fade", give CROSS_FADE.
		/// </summary>
		private static FADE_TYPE GetFadeType( string type )
		{
			switch ( type )
			{
				case "fade":
					return FADE_TYPE.FADE;
				case "crossFade":
					return FADE_TYPE.CROSS_FADE;
				default:
					break;
			}
			return FADE_TYPE.CROSS_FADE;
		}
	}
	
	// =====================================================================
	public class BGMData
	{
		public string bgmName;
		public string type;
		public string loop;
		
		/// <summary>
		/// Defaults are type "play" and loop "keep". All three values are stored as raw strings
		/// with no checking.
		/// </summary>
		public BGMData()
		{
			this.bgmName		= string.Empty;
			this.type			= "play";
			this.loop			= "keep";
		}

		public static BGMData CreateBGMData( List<string> data )
		{
			BGMData bd = new BGMData();
			
			foreach ( var str in data )
			{
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				switch ( strList[0] )
				{
					case "name":
						bd.bgmName = strList[1];
						break;

					case "type":
						bd.type = strList[1];
						break;

					case "loop":
						bd.loop = strList[1];
						break;

					default:
						break;
				}
			}
			
			return bd;
		}
	}
	
	// =====================================================================
	public class SEData
	{
		public string seName;
		public float delay;
		public int repeat;
		public bool isWait;
		public bool isNext;
		
		/// <summary>
		/// Defaults are no delay, repeat 0, no waiting, and isNext true.
		/// </summary>
		public SEData()
		{
			this.seName		= string.Empty;
			this.delay		= 0;
			this.repeat		= 0;

			this.isWait		= false;
			this.isNext	= true;
		}

		public static SEData CreateSEData( List<string> data )
		{
			SEData sd = new SEData();
			
			int i;
			float f;
			bool b;
			foreach ( var str in data )
			{
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				switch ( strList[0] )
				{
					case "name":
						sd.seName = strList[1];
						break;

					case "delay":
						if ( float.TryParse( strList[1], out f ) )
						{
							sd.delay = f;
						}
						break;

					case "repeat":
						// A non-integer such as "2.5" fails int.TryParse and keeps the previous
						// repeat count.
						if ( int.TryParse( strList[1], out i ) )
						{
							sd.repeat = i;
						}
						break;

					case "isWait":
						if ( bool.TryParse( strList[1], out b ) )
						{
							sd.isWait = b;
						}
						break;
						
					case "isNext":
						if ( bool.TryParse( strList[1], out b ) )
						{
							sd.isNext = b;
						}
						break;

					default:
						break;
				}
			}
			
			return sd;
		}
	}

	// =====================================================================
	/// <summary>
	/// Jump data.
	/// </summary>
	public class JumpData
	{
		public List<string> nameList;
		public float power;
		public float delay;
		public int count;
		public bool isWait;
		public bool isNext;
		
		/// <summary>
		/// Defaults are power 20, no delay, one jump, no waiting, and isNext true.
		/// </summary>
		public JumpData() {
			this.nameList	= new List<string>();
			this.power		= 20f;
			this.delay		= 0f;
			this.count		= 1;
			this.isWait		= false;
			this.isNext		= true;
		}

		public static JumpData CreateJumpData( List<string> data )
		{
			JumpData jd = new JumpData();
			
			int i;
			float f;
			bool b;
			foreach ( var str in data )
			{
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				switch ( strList[0] ) {
				case "name":
					jd.nameList = jd.CreateNameList( strList[1] );
					break;
				
				case "power":
					if ( float.TryParse( strList[1], out f ) )
					{
						jd.power = f;
					}
					break;

				case "delay":
					if ( float.TryParse( strList[1], out f ) )
					{
						jd.delay = f;
					}
					break;

				case "count":
					// count accepts only integers, so "1.5" leaves it unchanged.
					if ( int.TryParse( strList[1], out i ) )
					{
						jd.count = i;
					}
					break;

				case "isWait":
					if ( bool.TryParse( strList[1], out b ) )
					{
						jd.isWait = b;
					}
					break;
					
				case "isNext":
					if ( bool.TryParse( strList[1], out b ) )
					{
						jd.isNext = b;
					}
					break;

					default:
						break;
				}
			}

			return jd;
		}
		
		/// <summary>
		/// Splits on '&amp;' the same way as the other name lists, keeping empty pieces.
		/// </summary>
		private List<string> CreateNameList( string text )
		{
			text = MUADManager.ReplaceAny( text, "&＆", "&" );
			List<string> list = new List<string>( text.Split( '&' ) );
			return list;
		}
	}

	// =====================================================================
	/// <summary>
	/// Emotion data.
	/// </summary>
	public class EmotionData
	{
		public List<string> nameList;
		public string type;
		
		public float delay;
		public bool isWait;
		public bool isNext;
		
		/// <summary>
		/// type starts empty, so data without a "type" key leaves it as "".
		/// </summary>
		public EmotionData()
		{
			this.nameList	= new List<string>();
			this.type		= string.Empty;
			this.delay		= 0f;
			this.isWait		= false;
			this.isNext		= true;
		}
		
		public static EmotionData CreateEmotionData( List<string> data )
		{
			EmotionData ed = new EmotionData();
			
			float f;
			bool b;
			foreach ( var str in data )
			{
				string _str = str.Replace( " ", string.Empty );
				List<string> strList = new List<string>( _str.Split( '=' ) );
				switch ( strList[0] ) {
				case "name":
					ed.nameList	= ed.CreateNameList( strList[1] );
					break;
				
				case "type":
					ed.type = strList[1];
					break;

				case "delay":
					if ( float.TryParse( strList[1], out f ) )
					{
						ed.delay = f;
					}
					break;

				case "isWait":
					if ( bool.TryParse( strList[1], out b ) )
					{
						ed.isWait = b;
					}
					break;
					
				case "isNext":
					if ( bool.TryParse( strList[1], out b ) )
					{
						ed.isNext = b;
					}
					break;

					default:
						break;
				}
			}
			
			return ed;
		}
		
		/// <summary>
		/// A single name without '&amp;' yields a one-element list.
		/// </summary>
		private List<string> CreateNameList( string text )
		{
			text = MUADManager.ReplaceAny( text, "&＆", "&" );
			List<string> list = new List<string>( text.Split( '&' ) );
			return list;
		}
	}
}
