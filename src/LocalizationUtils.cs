/// <summary>
/// Helpers for the values put into localized texts.
/// </summary>
public static class LocalizationUtils
{
    //The number as the variable's text; the project ships one language, so no plural forms apply
    public static string GetLocalizationVariableForRussian(int id, int amount)
    {
        return amount.ToString();
    }
}
