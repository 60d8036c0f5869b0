/*
 * The component destroys itself in Awake and leaves its GameObject in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class RailHolder : MonoBehaviour
{
    #region Var
    #region SerializeField
    [SerializeField] private GameObject exitMessage;
    [SerializeField] private Text messageElement;
    #endregion
    #endregion
    public void Awake()
    {
        Destroy(this);
    }
}
