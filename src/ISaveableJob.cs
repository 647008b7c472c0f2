using System.Xml;

/// <summary>
/// A job extension whose progress is saved with its job.
/// </summary>
public interface ISaveableJob
{
    //Writes this extension's data inside the job's JobData element
    void GetSaveData(ref XmlWriter writer);

    //Reads this extension's data; the reader starts at the beginning of the saved string
    void LoadData(XmlReader reader);
}
