using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows the tracked job extensions, one line each: the description, then one '*' per star.
/// </summary>
[AddComponentMenu("Scripts/GUI/Job Tracker GUI")]
public class JobTrackerGUI : MonoBehaviour {
    public Text ProgressText;

    private List<BaseJobExtension> _TrackedExtensions = new List<BaseJobExtension>();

    //Tracks the extension (once) and refreshes the text
    public void AddProgressForJob(BaseJobExtension extension) {
        if (!_TrackedExtensions.Contains(extension)) {
            _TrackedExtensions.Add(extension);
        }
        RefreshProgress();
    }

    void Update() {
        RefreshProgress();
    }

    private void RefreshProgress() {
        List<string> lines = new List<string>();
        foreach (BaseJobExtension extension in _TrackedExtensions) {
            if (extension != null) {
                lines.Add(extension.GetJobDescription() + " " + new string('*', extension.GetStarReward()));
            }
        }
        ProgressText.text = string.Join("\n", lines.ToArray());
    }
}
