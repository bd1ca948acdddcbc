/*
 * Builds a list of bonus descriptions from the configured entries and pages through them one at a
 * time. Each public entry point fills the list with its own filter and then calls the shared Init.
 * Init shows the first entry, shows the arrow buttons only when there is more than one entry, and
 * pushes the screen. With no matching entries nothing is pushed. The arrows wrap around the list
 * in both directions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BonusDescriptionViewController : UIViewController
{
    public UnityEngine.UI.Text newBonusTitle;
    public Text titleText;
    public Text descriptionText;
    public Image image;
    public Button prevBtn;
    public Button nextBtn;
    public List<BonusDescriptionConfig> ballTypeDescriptionConfigs;

    int currentDescriptionIndex = 0;
    List<BonusDescription> bonusDescriptionList = new List<BonusDescription>();

    public void InitWithNewLevel(Level level, GameScenario gameScenario)
    {
        // A fresh list is made on every call, so entries from an earlier showing do not carry
        // over.
        bonusDescriptionList = new List<BonusDescription>();
        foreach (BonusDescriptionConfig conf in ballTypeDescriptionConfigs)
        {
            // Only ball types that are new for this level are listed, and the Normal type is left
            // out even when it qualifies; these entries are flagged as new.
            if (GameScenarioUtils.IsBallTypeAvailableAndNewForLevel(conf.ballType, level, gameScenario) && conf.ballType != BallType.Normal)
            {
                bonusDescriptionList.Add(new BonusDescription(conf, true));
            }
        }
        Init();
    }

    public void Init(GameScenario gameScenario)
    {
        bonusDescriptionList = new List<BonusDescription>();
        foreach (BonusDescriptionConfig conf in ballTypeDescriptionConfigs)
        {
            if (GameScenarioUtils.IsBallTypeAvailable(conf.ballType, gameScenario))
            {
                // Unlike the level path, every available type is listed, Normal included when
                // available, and none is flagged as new.
                bonusDescriptionList.Add(new BonusDescription(conf, false));
            }
        }
        Init();
    }

    void Init()
    {
        if (bonusDescriptionList.Count > 0)
        {
            currentDescriptionIndex = 0;
            // The index is reset to zero so that each new list opens on its first entry.
            ShowDescription(bonusDescriptionList[currentDescriptionIndex]);
            prevBtn.gameObject.SetActive(bonusDescriptionList.Count > 1);
            nextBtn.gameObject.SetActive(bonusDescriptionList.Count > 1);
            navigationController.Push(this);
        }
    }

    void ShowDescription(BonusDescription description)
    {
        newBonusTitle.enabled = description.isNew; 
        titleText.text = description.config.Title;
        descriptionText.text = description.config.Description;
        image.sprite = description.config.image;
    }
    [ContextMenu("Prev")]
    public void OnPrevBtn()
    {
        // Adding Count before subtracting keeps the left operand non-negative, so the modulo
        // wraps: with 3 entries at index 0, (3 + 0 - 1) % 3 = 2, the last entry.
        currentDescriptionIndex = (bonusDescriptionList.Count + currentDescriptionIndex - 1) % bonusDescriptionList.Count;
        ShowDescription(bonusDescriptionList[currentDescriptionIndex]);
    }
    [ContextMenu("Next")]
    public void OnNextBtn()
    {
        // Wraps forward the same way: with 3 entries at index 2, (3 + 2 + 1) % 3 = 0.
        currentDescriptionIndex = (bonusDescriptionList.Count + currentDescriptionIndex + 1) % bonusDescriptionList.Count;
        ShowDescription(bonusDescriptionList[currentDescriptionIndex]);
    }

    class BonusDescription
    {
        public BonusDescriptionConfig config;
        public bool isNew;

        public BonusDescription(BonusDescriptionConfig config, bool isNew)
        {
            this.config = config;
            this.isNew = isNew;
        }
    }
}
