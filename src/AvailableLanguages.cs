/// <summary>
/// Three language codes, ES, CA and EN, with values 0 to 2 in that order.
/// </summary>
public enum AvailableLanguages {ES, CA, EN}
