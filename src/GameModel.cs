/// <summary>
/// Declares an empty class with no state and no methods.
/// </summary>
public class GameModel
{
}
