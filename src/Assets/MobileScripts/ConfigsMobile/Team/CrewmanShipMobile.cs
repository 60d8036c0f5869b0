/*
 * Drives one crewman figure on the team screen: its serialized rank and deck state, a count label,
 * rank stars and one action button. Clicks go out through two static events that carry the clicked
 * crewman, so other panels can react without a direct reference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CrewmanShipMobile : RectTransformMonoBehaviour {
    [SerializeField] private int rank;
    [SerializeField] private States state;
    [SerializeField] private Image bodyImage;
    [SerializeField] private Button actionButton;
    [SerializeField] private Text actionButtonText;
    [SerializeField] private Transform rankPanel;
    [SerializeField] private Transform textParent;
    [SerializeField] private Text text; 
    [SerializeField] private LayoutElement starPrefab;

    /// <summary>
    /// Shared by every crewman; the empty delegates let them be raised with no subscribers.
    /// </summary>
    public static event Action<CrewmanShipMobile> ActionButtonClicked = delegate { };
    public static event Action<CrewmanShipMobile> BodyButtonClicked = delegate { };

    private int count;
    private bool showRank;
    private bool canUpgrade;

    public enum States {
        Paru,
        Aboard,
        Canon,
        Wounded,
        InTavern,
        Hirable,
        Upgrading,
    }

    public Image BodyImage {
        get { return bodyImage; }
    }

    public States State {
        get { return state; }
        set { state = value; }
    }

    /// <summary>
    /// Setting the count also writes "X n" to the label and shows it, so 3 gives "X 3".
    /// </summary>
    public int Count {
        get { return count; }
        set { count = value;
            text.text = "X " + Count.ToString();
            textParent.gameObject.SetActive(true);
        }
    }

    public string Text {
        get { return text.text; }
        set { text.text = value;
            textParent.gameObject.SetActive(true);
        }
    }

    public string ActionButtonText {
        get { return actionButtonText.text; }
        set { actionButtonText.text = value; }
    }

    public Transform ActionButton {
        get { return actionButton.transform; }
    }

    public int Rank {
        get { return rank; }
    }

    /// <summary>
    /// Rebuilds the stars each time it is set true: rank MaxRank gets a single star at double size,
    /// and lower ranks get one normal star per rank, so rank 3 shows three.
    /// </summary>
    public bool ShowRank {
        get { return showRank; }
        set { showRank = value;
            rankPanel.gameObject.SetActive(ShowRank);
            if (ShowRank) {
                for (int i = 0; i < rankPanel.childCount; i++) {
                    Destroy(rankPanel.GetChild(i).gameObject);
                }
                if(Rank == ConfigTeamMobile.MaxRank) {
                    LayoutElement star = Instantiate(starPrefab);
                    star.preferredHeight = star.preferredHeight * 2;
                    star.preferredWidth = star.preferredWidth * 2;
                    star.transform.SetParent(rankPanel, false);
                } else {
                    for (int i = 0; i < Rank; i++) {
                        LayoutElement star = Instantiate(starPrefab);
                        star.transform.SetParent(rankPanel, false);
                    }
                }
            }
        }
    }

    public bool CanUpgrade {
        get { return canUpgrade; }
        set { canUpgrade = value;
            actionButton.gameObject.SetActive(CanUpgrade);
        }
    }

    /// <summary>
    /// Shares the action button with CanUpgrade, so whichever setter runs last decides its
    /// visibility; here the button stays hidden unless the state is Wounded.
    /// </summary>
    public bool CanHeal {
        get { return State == States.Wounded && actionButton.gameObject.activeSelf; }
        set {
            actionButton.gameObject.SetActive(value && State == States.Wounded);
        }
    }

    /// <summary>
    /// One more point than the current rank, so rank 2 needs 3.
    /// </summary>
    public int XpPointsForUpgrade {
        get { return Rank + 1; }
    }

    public void ActionButtonClick() {
        ActionButtonClicked(this);
    }

    /// <summary>
    /// Only hides the objects; the showRank and canUpgrade fields keep their values.
    /// </summary>
    public void HideControls() {
        actionButton.gameObject.SetActive(false);
        rankPanel.gameObject.SetActive(false);
        textParent.gameObject.SetActive(false);
    }

    public void BodyButtonClick() {
        BodyButtonClicked(this);
    }
}
