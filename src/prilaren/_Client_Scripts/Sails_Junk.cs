using UnityEngine;

/// <summary>
/// Управляет состоянием парусов корабля.
/// </summary>
public class JunkSails : SailsController
{
    #region Поля
    [SerializeField] Transform[] ParusJunk;                                             // Применяемый парус при увеличении скорости.
    [SerializeField] Transform[] ParusJunkFinPos;                                       // Позиция парусов с самой низкой знакчимостью.
    [SerializeField] Transform[] ParusJunkStartPos;                                     // Позиция парусов с самой высокой значимостью. 
    /// <summary>
    /// Устанавливает значение параметра <c>shipSpeed</c> в класса <c>JunkSails</c>.    
    /// </summary>
    /// <param name="shipSpeed">Значение устанавливаемого параметра.</param>
    public override void SetSails(float shipSpeed)
    {
        // Wind is allowed only above 0.96.
        windAllowed = shipSpeed > 0.96f;

        // Exactly 1 copies the start pose without blending.
        if (shipSpeed == 1)
        {
            for (int i = 0; i < ParusJunk.Length; i++)
            {
                ParusJunk[i].localPosition = ParusJunkStartPos[i].localPosition;
                ParusJunk[i].localRotation = ParusJunkStartPos[i].localRotation;
            }
        }
        else
        {
            // ParusJunkStartPos and ParusJunkFinPos need at least as many entries as ParusJunk.
            for (int i = 0; i < ParusJunk.Length; i++)
            {
                // Linear blend: 1 gives the start pose, 0 the final pose, 0.5 halfway. Position is
                // not clamped outside 0..1, but Quaternion.Lerp clamps rotation.
                ParusJunk[i].localPosition = ParusJunkStartPos[i].localPosition * shipSpeed + ParusJunkFinPos[i].localPosition * (1 - shipSpeed);
                ParusJunk[i].localRotation = Quaternion.Lerp(ParusJunkFinPos[i].localRotation, ParusJunkStartPos[i].localRotation, shipSpeed);
            }
        }
    }
    #endregion
}
