/*
 * Handles a clickable global-map marker tied to one command (MyCMDindex) of an event. FixedUpdate
 * measures the 2D distance to the ship point. Within 0.1 it enables the collider and click
 * highlight and marks the ship as in a town. Enter is bound to the marker's button by Init and
 * acts only while that highlight is on. Fight commands stop map time with a callback that updates
 * event points. Town and fort commands reset water state, and towns also clear ships.
 */
using UnityEngine;

public class PointOnMap : MonoBehaviour
{
  private bool isGhostShip;
  public int MyCMDindex = -1;
  public bool Inited;
  public GameObject ClickHighlight;
  public GameObject MapHighlight;
  public Collider MyCollision;
  public Vector2 mypos;
  private SpriteRenderer spriteRenderer;
  private MapHider[] nearFogsOfWar;
  private bool collidedWithShip;
  public static bool ClickedTown;

  public NewEvent MyEvent { get; set; }

  public bool IsTown
  {
    // False when no event or command is attached, so callers need not check either.
    get => this.MyEvent != null && this.MyCMDindex != -1 && this.MyEvent.SCR[this.MyCMDindex].type == CommandTypes.Town;
  }

  public bool IsGhostShip => this.isGhostShip;

  private void Awake() => this.spriteRenderer = this.GetComponent<SpriteRenderer>();

  private void Start()
  {
    // Inited makes a second Init call a no-op. MyEvent must be set before Start because its ID is
    // read right after.
    this.Init();
    if (!this.MyEvent.ID.Contains("Ghost"))
      return;
    this.isGhostShip = true;
  }

  public void Init()
  {
    if (this.Inited)
      return;
    this.Inited = true;
    this.GetComponent<H_UI_button>().DelegateAction = new H_Core.H_delegate(this.Enter);
  }

  public void Enter()
  {
    // Clicks are ignored unless the ship is in range and no result window, message, menu or pause
    // is showing.
    if (!this.ClickHighlight.activeSelf || M_Event_ResultWin.singletone.MySelf.activeSelf || H_Message.singletone.MsgWin.activeSelf || H_Menu.singletone.Menu.activeSelf || H_Core.Pause)
      return;
    CommandTypes type = this.MyEvent.SCR[this.MyCMDindex].type;
    switch (type)
    {
      case CommandTypes.Fight:
      case CommandTypes.PlayerFight:
      case CommandTypes.GhostPlayerFight:
      case CommandTypes.IfVisitLocationInOpenWorld:
      case CommandTypes.Town:
      case CommandTypes.Fort:
      case CommandTypes.MultiPhaseSeaBattle:
        if (type == CommandTypes.Town || type == CommandTypes.Fort)
        {
          this.MyEvent.Answer_FORVARD = true;
          WeatherController.HighWATER = false;
          WeatherController.TargHightWATER = false;
          WeatherController.WaterChanger = 0.9f;
          Debug.Log((object) ("targHeightWat=" + WeatherController.TargHightWATER.ToString()));
          if (type == CommandTypes.Town)
          {
            Ship.ClearShips();
            PointOnMap.ClickedTown = true;
          }
        }
        bool barActivated = false;
        switch (type)
        {
          case CommandTypes.Fight:
          case CommandTypes.GhostPlayerFight:
          case CommandTypes.PlayerFight:
          case CommandTypes.MultiPhaseSeaBattle:
            if (Events.FightBAR_cnt != 0)
              Events.Singletone.DisableAllFightBars();
            NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() => Events.Singletone.NEW_DisablingEnablingEventsPoint(this.MyEvent, true, false));
            break;
          default:
            if (type != CommandTypes.Town)
            {
              // Outside towns, the first of the three fight bars that is showing and whose skip
              // marker is not the skipAllay1 color is activated.
              for (int index = 0; index < 3; ++index)
              {
                if (Events.Singletone.FightBAR[index].activeSelf && Events.Singletone.FightBAR_skip1[index].color != Events.Singletone.skipAllay1)
                {
                  barActivated = true;
                  Events.Singletone.FightBarAct(index);
                  break;
                }
              }
            }
            // Town clicks, and clicks where no bar was activated or the bar count is zero, clear
            // all bars and stop map time with no callback.
            if (Events.FightBAR_cnt != 0 && barActivated)
              break;
            Events.Singletone.DisableAllFightBars();
            NEW_UI_aditional.singletne.Ship_Map_TimeGoStop((H_Core.H_delegate) null);
            break;
        }
        break;
    }
  }

  /// <summary>
  /// Stays hidden until the next FixedUpdate measures the distance.
  /// </summary>
  private void OnEnable() => this.ClickHighlight.SetActive(false);

  private void OnDisable()
  {
  }

  private void FixedUpdate()
  {
    float distanceToShip = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), this.mypos);
    this.MyCollision.enabled = (double) distanceToShip < 0.10000000149011612;
    if ((double) distanceToShip < 0.10000000149011612 && this.IsTown)
    {
      this.collidedWithShip = true;
      T_Core.MyShip.InMapTown = true;
    }
    else if (this.collidedWithShip && this.IsTown)
    {
      this.collidedWithShip = false;
      T_Core.MyShip.InMapTown = false;
    }
    this.ClickHighlight.SetActive((double) distanceToShip < 0.10000000149011612);
  }
}
