/// <summary>
/// Shared enumerations for controller kind, game manager screens, sound categories and the ordered
/// start-of-game countdown steps.
/// </summary>
public enum ControllerType
{
    Gamepad,
    Keyboard
}

public enum GameManagerStates
{
    MainMenu,
    Controls,
    Lobby,
    Game,
    PauseMenu
}

public enum GameSoundType
{
    Music,
    Ambient,
    Game
}

public enum StartGameState
{
    DisplayObjective,
    StartCountDown,
    Three,
    Two,
    One,
    Go,
    Done
}
