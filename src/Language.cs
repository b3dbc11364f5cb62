/// <summary>
/// Lists the language choices with fixed integer values 0 to 2, so int casts stay stable.
/// </summary>
public enum Language : int {
    ENGLISH = 0,
    SWEDISH = 1,
    Both = 2,
}
