using TMPro;
using UnityEngine;

/// <summary>
/// One entry of the gameplay screen's quest panel (GamePlaySceenHandler.questContents): shown
/// for the quest whose type and subType it matches, with its description and progress.
/// </summary>
public class QuestDetail : MonoBehaviour
{
    public QuestType type;

    public int subType;

    public TextMeshProUGUI txtDescription;

    public TextMeshProUGUI txtProgress;

    public void Show(QuestBase.QuestInfor questInfor)
    {
        gameObject.SetActive(true);
        if (txtDescription)
        {
            txtDescription.text = questInfor.description;
        }
        if (txtProgress)
        {
            txtProgress.text = string.Format("{0}/{1}", questInfor.current, questInfor.target);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
