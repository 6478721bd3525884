/// <summary>
/// Lowercase string constants, one per content category such as UI, scenario, voice, stage, music
/// and movie. They are const, so each use compiles the value in, and callers in other assemblies
/// keep old values until they are rebuilt.
/// </summary>
public static class MUABCategories {

	public const string UI = "ui";
	public const string Scenario = "scenario";
	public const string BG2D = "bg2d";
	public const string Actor2D = "actor2d";
	public const string Voice = "voice";
	public const string Sound = "sound";
	public const string Stage = "stage";
	public const string StageMusic = "stagemusic";
	public const string StageMusicCri = "stagemusiccri";
	public const string StageObject = "stageobject";
	public const string Icon = "icon";
	public const string IconPlain = "iconplain";
	public const string Charaimage = "charaimage";
	public const string Cutin = "cutin";
	public const string Tutorial = "tutorial";
	public const string MusicJacket = "musicjacket";
	public const string GachaCutin = "gachacutin";
	public const string Music = "music";
	public const string Model = "model";
	public const string Movie = "movie";
	public const string Event = "event";
	public const string Gallery = "gallery";
}
