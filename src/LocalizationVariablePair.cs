/// <summary>
/// A variable of a localized text: its name (written {Name} in the text) and the value put in.
/// </summary>
public class LocalizationVariablePair
{
    public string Name;
    public string Value;

    public LocalizationVariablePair(string name, string value)
    {
        Name = name;
        Value = value;
    }
}
