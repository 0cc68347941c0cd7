/*
 * Draws a row of person icons for the current level and swaps their sprites as people are rescued
 * or lost. BuildPeopleIconList destroys the previous icons and clones two hidden template objects.
 * It places one saveable icon per person to save, then one loseable icon per allowed loss. Two
 * cursors, personSavedIndex and personLostIndex, point at the next icon to mark. The Replace
 * methods advance these cursors, and the position getters read from them. Start hides the
 * templates so that only the clones are visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Level;
using System.Collections.Generic;

namespace Assets.Scripts
{
public class PeopleIconList : MonoBehaviour
{
    
    /// <summary>
    /// The templates are cloned for every icon and are never shown themselves once Start has run.
    /// </summary>
    public GameObject IconPersonSaveable;
    public GameObject IconPersonLoseable;

    public List<GameObject> iconsPeopleSaved = new List<GameObject>();
    public List<GameObject> iconsPeopleLost = new List<GameObject>();

    /// <summary>
    /// The horizontal distance between neighbouring icons, in the parent's local units.
    /// </summary>
    private float spacing = 20f;
    /// <summary>
    /// Marks the next icon to flip. The cursor equals the list count once every icon of that kind
    /// has been marked.
    /// </summary>
    private int personSavedIndex = 0;
    private int personLostIndex = 0;

    
    // Use this for initialization
    void Start ()
    {
        IconPersonSaveable.SetActive(false);
        IconPersonLoseable.SetActive(false);
    }

    /// <summary>
    /// Destroys the cloned icons and resets both cursors, so a rebuilt list starts marking from its
    /// first icon again.
    /// </summary>
    private void ResetIconList()
    {
        foreach(GameObject icon in iconsPeopleSaved)
        {
            Destroy(icon);
        }
        iconsPeopleSaved.Clear();
        this.personSavedIndex = 0;

        foreach (GameObject icon in iconsPeopleLost)
        {
            Destroy(icon);
        }
        iconsPeopleLost.Clear();
        this.personLostIndex = 0;
    }

    public Vector3 getNextSavedIconPosition()
    {
        // Returns Vector3.zero once every saved icon has been marked, instead of indexing past the
        // end of the list.
        Vector3 returnValue = new Vector3(0f, 0f);
        if (this.personSavedIndex < this.iconsPeopleSaved.Count)
        {
            returnValue = this.iconsPeopleSaved[this.personSavedIndex].transform.position;
        }
        return returnValue;
    }

    public Vector3 getNextLostIconPosition()
    {
        // Callers must only ask while a lost icon remains unmarked. After the last one is marked,
        // the cursor equals the count and the indexer throws.
        return this.iconsPeopleLost[this.personLostIndex].transform.position;
    }

    public void BuildPeopleIconList(int qtdPeopleToSave, int qtdPeopleCanDie)
    {
        this.ResetIconList();
        float calcSpacing = 0f;
        for (int i=0; i < qtdPeopleToSave; i++)
        {
            calcSpacing = spacing * i;
            // SetParent with worldPositionStays set to false keeps these coordinates as the local
            // position under this object. With spacing 20 and three people to save, the saveable
            // icons land at x = 0, 20 and 40.
            GameObject person = Instantiate(IconPersonSaveable, new Vector3(calcSpacing, 0, 1), Quaternion.identity);
            person.transform.SetParent(this.gameObject.transform, false);
            person.SetActive(true);
            this.iconsPeopleSaved.Add(person);
        }
        // Moves the start point past the saveable icons by the total width of the loseable ones.
        // In the example of three to save and two allowed losses, 40 becomes 80.
        calcSpacing += spacing * qtdPeopleCanDie;
        
        for (int i = 0; i < qtdPeopleCanDie; i++)
        {
            // Loseable icons are placed right to left, so the first lost icon sits at the far end
            // of the row. In the example they land at x = 80 and 60, one spacing after the last
            // saveable icon.
            GameObject person = Instantiate(IconPersonLoseable, new Vector3(calcSpacing - (spacing * i), 0, 1), Quaternion.identity);
            person.transform.SetParent(this.gameObject.transform, false);
            person.SetActive(true);
            this.iconsPeopleLost.Add(person);
        }
    }

    public void SetCurrentToRescued()
    {
        this.ReplacePersonSavedIcon();
    }

    public void SetCurrentToLost()
    {
        this.ReplacePersonLostIcon();
    }

    private void ReplacePersonSavedIcon()
    {
        if (this.personSavedIndex < this.iconsPeopleSaved.Count)
        {
            GameObject go = this.iconsPeopleSaved[this.personSavedIndex];
            string spriteName = "UIElements/icon_person_saved";
            // The sprite is loaded from a Resources folder by path each time an icon is marked.
            go.GetComponent<Image>().sprite = Resources.Load<Sprite>(spriteName);
            this.personSavedIndex++;
        }
    }
    /// <summary>
    /// Mirrors ReplacePersonSavedIcon for losses. Because loseable icons were placed right to left,
    /// losses are marked starting from the far right end of the row.
    /// </summary>
    private void ReplacePersonLostIcon()
    {
        if (this.personLostIndex < this.iconsPeopleLost.Count)
        {
            GameObject go = this.iconsPeopleLost[this.personLostIndex];
            string spriteName = "UIElements/icon_person_lost";
            go.GetComponent<Image>().sprite = Resources.Load<Sprite>(spriteName);
            this.personLostIndex++;
        }
    }

}
}
