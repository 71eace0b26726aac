/// <summary>
/// Callback receiving a touch number and its Unity Vector2 screen position.
/// </summary>
public delegate void TapHandler(int touchNumber, UnityEngine.Vector2 position);
