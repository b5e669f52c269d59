/// <summary>
/// Declares shared enums for pages, power-ups, label alignment and resolution picking, plus the
/// touch and layer interfaces that objects implement to receive input or per-frame updates.
/// </summary>
public enum PageType
{
    None, MainPage, AboutPage, SettingsPage, LevelPage, ReturnToLevelPage, NextLevel, GamePage, RestartGamePage
}

public enum PowerupType
{
    None, Health, Haste, Damage, Acceleration, HackDefense, PhysicalDefense, PickupRadius
}

public enum FLabelAlignment
{
    Center,
    Left,
    Right,
    Custom
}

public enum FResolutionLevelPickMode
{
    Upwards,
    Downwards,
    Closest
}
public enum FResolutionLevelPickDimension
{
    Shortest,
    Longest
}

/// <summary>
/// Single and smart touch handlers both extend FCapturedTouchableInterface, so each must also
/// expose touchPriority; the smart variant also passes a touch index to each call.
/// </summary>
public interface FSingleTouchableInterface : FCapturedTouchableInterface
{
    bool HandleSingleTouchBegan(FTouch touch);
    void HandleSingleTouchMoved(FTouch touch);
    void HandleSingleTouchEnded(FTouch touch);
    void HandleSingleTouchCanceled(FTouch touch);
}
public interface FMultiTouchableInterface
{
    void HandleMultiTouch(FTouch[] touches);
}

public interface FCapturedTouchableInterface
{
    int touchPriority { get; }
}

public interface FSmartTouchableInterface : FCapturedTouchableInterface
{
    bool HandleSmartTouchBegan(int touchIndex, FTouch touch);
    void HandleSmartTouchMoved(int touchIndex, FTouch touch);
    void HandleSmartTouchEnded(int touchIndex, FTouch touch);
    void HandleSmartTouchCanceled(int touchIndex, FTouch touch);
}

public interface FRenderableLayerInterface
{
    void Update(int depth);
    void PostUpdate();
}
