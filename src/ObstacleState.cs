/// <summary>
/// The obstacle a labor's HUD hint is about.
/// </summary>
public enum ObstacleState { none, moss, weed01, weed02, rock, vine, branch, nest01, nest02, pile }
