public enum MUButtonSoundType {
	None = -1,
	Decision1,		//! 決定1
	Decision2,		//! 決定2
	Decision3,		//! 決定3
	Cancel,			//! キャンセル
	Select,			//! セレクト
}; // enum MUButtonSoundType
