// Stand-in for the progress bar asset (ProgressBar, ProgressBarCircle): outside code that draws the
// bars; here only the value, held within 0-100.
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    float barValue;

    public float BarValue
    {
        get => barValue;
        set => barValue = Mathf.Clamp(value, 0, 100);
    }
}

public class ProgressBarCircle : ProgressBar { }
