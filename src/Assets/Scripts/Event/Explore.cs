/*
 * Keeps the static flags and answers that other code uses to request land, quest and arena scenes,
 * plus the shared list of spawned characters. Whenever Update sees a request signal, it clears all
 * three signals and their answers and sets PlayerExitFromLocation. ExitBoarding clears the mode
 * flags, destroys every listed character and releases the player's ship from boarding. A character
 * leaves the shared list and is destroyed when its HP reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

// Land exploration and boarding. The land locations themselves are not part of this build:
// a landing that is asked for ends at once, as if the player had gone back to the ship.
public class Explore : MonoBehaviour
{
    public class Character : MonoBehaviour
    {
        public bool Allay;
        public int HP = 100;
        public int Defence;

        public void DamageIt(int damage, bool poison, bool byPlayer, Transform attacker, bool ignoreDefence)
        {
            // A dead character ignores further hits, so it is removed and destroyed only once.
            if (HP <= 0)
                return;
            // With defence, each hit deals at least 1: damage 10 against Defence 15 deals 1, and
            // damage 30 deals 15. When defence is ignored, the full damage applies.
            HP -= ignoreDefence ? damage : Mathf.Max(1, damage - Defence);
            if (HP <= 0)
            {
                HP = 0;
                AllEnemOrAllay.Remove(this);
                Destroy(gameObject);
            }
        }
    }

    public static Explore Singletone;

    public static bool ExploreMode;
    public static bool AbordageMode;
    public static bool PlayerExitFromLocation;
    public static bool ExploreSignal;
    public static bool QuestExploreSignal;
    public static bool ArenaSignal;
    public static NewEvent ExploreAnsver;
    public static NewEvent QuestExploreAnsver;
    public static NewEvent ArenaAnsver;
    public static List<Character> AllEnemOrAllay = new List<Character>();

    public bool FREE_EXPLORE;
    public GameObject ExitToShipFromFreeLanding;
    public GameObject PistolSelectWindow;
    public Sprite[] TotPowIcons = new Sprite[0];
    public PistolData SelectedPistol;

    private void Awake()
    {
        // The last Explore to wake becomes Singletone.
        Singletone = this;
    }

    private void Update()
    {
        if (ExploreSignal || QuestExploreSignal || ArenaSignal)
        {
            Debug.Log("Explore: land locations are not in this build, back to the ship");
            ExploreSignal = QuestExploreSignal = ArenaSignal = false;
            ExploreAnsver = QuestExploreAnsver = ArenaAnsver = null;
            PlayerExitFromLocation = true;
        }
    }

    public static void DestroySeaContent()
    {
        // Walks backward and skips entries that are already destroyed; the list is emptied
        // afterwards.
        for (int i = AllEnemOrAllay.Count - 1; i >= 0; i--)
        {
            if (AllEnemOrAllay[i] != null)
                Destroy(AllEnemOrAllay[i].gameObject);
        }
        AllEnemOrAllay.Clear();
    }

    public void SelectPistol(PistolData pistol)
    {
        SelectedPistol = pistol;
        if (PistolSelectWindow != null)
            PistolSelectWindow.SetActive(false);
    }

    public void ExitBoarding(bool victory, bool instantly)
    {
        // The flag is read before it is cleared, so the log below runs only when a boarding was
        // actually in progress.
        bool wasBoarding = AbordageMode;
        AbordageMode = false;
        ExploreMode = false;
        FREE_EXPLORE = false;
        if (ExitToShipFromFreeLanding != null)
            ExitToShipFromFreeLanding.SetActive(false);
        DestroySeaContent();
        if (T_Core.MyShip != null)
            T_Core.MyShip.UnderAbordage = null;
        if (wasBoarding && !instantly)
            Debug.Log("Explore: boarding ended, victory " + victory);
    }
}
