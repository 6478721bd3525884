/// <summary>
/// Emotion kinds, with TALK as 0 and ANGER as 1.
/// </summary>
public enum EMOTION_TYPE {
  TALK,
  ANGER,
}
