/// <summary>
/// Game phases: loading, playing, paused, and the two endings, defeat and win.
/// </summary>
public enum GameState {
    Load,
    Playing,
    Pause,
    Defeat,
    Win
}
