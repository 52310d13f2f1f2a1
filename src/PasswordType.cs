/// <summary>
/// Which characters PasswordGenerator draws a password from.
/// </summary>
public enum PasswordType
{
    Numeric,
    Alpha,
    AlphaNumeric
}
