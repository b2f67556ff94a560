/// <summary>
/// Two-valued choice of side; Left is zero and so the default.
/// </summary>
public enum IndentSide { Left, Right }
