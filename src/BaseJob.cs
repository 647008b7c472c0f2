/*
 * Runs a job made of the BaseJobExtension components on the same object. InitializeJob binds the
 * owner account and hands the job to every extension. CalculateStarProgression folds the
 * extensions' star rewards into current and best star counts. The save and load pair stores
 * BestStars and each saveable extension's data in one JobData XML string. InitializeJob must run
 * first, because _Extensions is filled only there and every method except GetJobDescriptions
 * iterates it without a null check.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/*
 * I depict a job's interface.
 * I am overriden by any default job implementation.
 */
[AddComponentMenu("Scripts/Job System/Base Job")]
[DisallowMultipleComponent]
public class BaseJob : MonoBehaviour {

    public string JobName;
    public int LocalizedJobName;
    public int CancellationFee = 0;
    public string LevelToLoad;
    public int MaximumObtainableStars;
    public bool CumulativeProgression = false;
    /// <summary>
    /// Chooses how CalculateStarProgression combines the extensions' star rewards.
    /// </summary>
    public JobExtensionRewardRelation ExtensionRewardRelation;

    public Sprite BaseIcon;
    
    /// <summary>
    /// Filled from this GameObject's BaseJobExtension components on the first InitializeJob and
    /// reused after that.
    /// </summary>
    private BaseJobExtension[] _Extensions;
    private JobOwnerAccount _JobOwner;

    /// <summary>
    /// Holds current and best stars; CurrentCompletion returns this same instance, so callers that
    /// change it change the job's state.
    /// </summary>
    private JobCompletionData _CurrentCompletion = new JobCompletionData();
    
    // Use this for initialization
    public void InitializeJob(JobOwnerAccount JobOwner) {
        _JobOwner = JobOwner;

        // Fetched only once, so extensions added after the first initialization are never seen,
        // while every call re-initializes the cached ones.
        if (_Extensions == null) {
            _Extensions = GetComponents<BaseJobExtension>();
        }

        foreach (BaseJobExtension extension in _Extensions) {
            extension.InitializeJobExtension(this);
        }
	}

    /// <summary>
    /// Currency-reward extensions are left out. Example with rewards 1, 3 and 2: LOWEST gives 1,
    /// HIGHEST gives 3, ADDITIVE gives 6, and AVERAGE gives RoundToInt(6 / 3) = 2.
    /// </summary>
    public void CalculateStarProgression() {
        _CurrentCompletion.CurrentStars = 0;

        if (ExtensionRewardRelation == JobExtensionRewardRelation.LOWEST) {
            //Set to maximum value, so next iteration may reduce
            _CurrentCompletion.CurrentStars = MaximumObtainableStars + 1;
        }

        int stars = 0; //Only used on average calculation
        foreach(BaseJobExtension extension in _Extensions) {
            if (extension is CurrencyRewardJobExtension) { //We don't count Currency Reward for stars
                continue;
            }
            switch (ExtensionRewardRelation)
            {
                case JobExtensionRewardRelation.LOWEST:
                    if(extension.GetStarReward() < _CurrentCompletion.CurrentStars)
                        _CurrentCompletion.CurrentStars = extension.GetStarReward();
                    break;
                case JobExtensionRewardRelation.HIGHEST:
                    if (extension.GetStarReward() > _CurrentCompletion.CurrentStars)
                        _CurrentCompletion.CurrentStars = extension.GetStarReward();
                    break;
                case JobExtensionRewardRelation.AVERAGE:
                    _CurrentCompletion.CurrentStars += extension.GetStarReward();
                    stars++;
                    break;
                case JobExtensionRewardRelation.ADDITIVE:
                    _CurrentCompletion.CurrentStars += extension.GetStarReward();
                    break;
            }
        }

        // Only the AVERAGE case increments stars, so this division happens in that mode alone.
        // RoundToInt rounds halves to the even number, so 5 / 2 = 2.5 becomes 2.
        if(stars > 0) {
            _CurrentCompletion.CurrentStars = Mathf.RoundToInt((float)_CurrentCompletion.CurrentStars / stars);
        }

        // BestStars never decreases; it keeps the highest value seen across recalculations and
        // loads.
        _CurrentCompletion.BestStars = Mathf.Max(_CurrentCompletion.BestStars, _CurrentCompletion.CurrentStars);
    }

    /// <summary>
    /// Prefers BaseIcon, then the first extension that has an icon, and returns null if none does.
    /// </summary>
    public Sprite GetIcon() {
        if (BaseIcon != null) {
            return BaseIcon;
        }

        foreach (BaseJobExtension extension in _Extensions) {
            Sprite icon = extension.GetExtensionIcon();
            if (icon != null) {
                return icon;
            }
        }

        return null;
    }

    /// <summary>
    /// Puts a '|' before each non-empty description, drops the first one, then splits. For example,
    /// 'A' and 'B' build '|A|B' and give {A, B}. A '|' inside a description splits it too.
    /// </summary>
    public string[] GetJobDescriptions() {
        string descriptions = string.Empty;

        if (_Extensions != null) {
            foreach (BaseJobExtension extension in _Extensions) {
                string ext_description = extension.GetJobDescription();
                if (ext_description != string.Empty) {
                    descriptions = descriptions + "|" + ext_description;
                }
            }
        }

        if (descriptions != string.Empty) {
            return descriptions.Remove(0, 1).Split(new char[] {'|'});
        }

        //Return local description if descriptions returned is empty
        return new string[]{Localization.GetLocalization(LocalizedJobName)};
    }

    /// <summary>
    /// Writes one JobData element holding BestStars, and each ISaveableJob extension writes its own
    /// content inside it before the element closes.
    /// </summary>
    public string SaveJobToString() {
        using (StringWriter stringWriter = new StringWriter()) {
            XmlWriter xmlWriter = XmlWriter.Create(stringWriter);
            xmlWriter.WriteStartElement("JobData");
            xmlWriter.WriteAttributeString("BestStars", _CurrentCompletion.BestStars.ToString());

            foreach (BaseJobExtension extension in _Extensions) {
                if (extension is ISaveableJob)
                    (extension as ISaveableJob).GetSaveData(ref xmlWriter);
            }

            xmlWriter.WriteEndElement();
            // Closing flushes the XmlWriter's buffered output into the StringWriter, which must
            // happen before the string is read.
            xmlWriter.Close();
            return stringWriter.ToString();
        }
    }

    /// <summary>
    /// Reads BestStars, then gives each ISaveableJob extension its own fresh reader over the whole
    /// string, so each one searches from the start on its own.
    /// </summary>
    public void LoadJobFromString(string JobString) {
        XmlReader xmlReader = XmlReader.Create(new StringReader(JobString));
        while (xmlReader.ReadToFollowing("JobData")) {
            // With several JobData elements the last one wins; if there are none BestStars is
            // kept, and if the attribute is missing or can't be parsed TryParse writes 0.
            int.TryParse(xmlReader.GetAttribute("BestStars"), out _CurrentCompletion.BestStars);
        }
        xmlReader.Close();

        foreach (BaseJobExtension extension in _Extensions) {
            if (extension is ISaveableJob) {
                xmlReader = XmlReader.Create(new StringReader(JobString));
                (extension as ISaveableJob).LoadData(xmlReader);
                xmlReader.Close();
            }
        }

        // Recomputes stars from the restored extension data; since the best is taken with Max,
        // BestStars stays at least the loaded value.
        CalculateStarProgression();
    }

    #region Properties
    public JobOwnerAccount JobOwner {
        get { return _JobOwner; }
    }

    public JobCompletionData CurrentCompletion {
        get { return _CurrentCompletion; }
    }
    #endregion
}
