/*
 * Shows basic sails by shifting the sail material's _offset vector vertically. Wind is always
 * allowed for this sail type.
 */
using UnityEngine;

public class BasicSails : SailsController
{
    #region Поля
    public Renderer ParusesModel;
    public Renderer ParusesModelCloth;
    #endregion

    #region Свойства
    public Renderer ParusesRenderer
    {
        get
        {
            return ParusesModel;
        }
    }
    #endregion
    public override void SetSails(float yOffset)
    {
        windAllowed = true;
        // The value is clamped to at least 0.1, so the offset y runs from -0.765 at 0.1 to 0 at 1.
        if (yOffset < 0.1f)
        {
            yOffset = 0.1f;
        }
        if (ParusesRenderer)
        {
            var offsetSails = new Vector2(0f, yOffset * 0.85f - 0.85f);
            ParusesRenderer.material.SetVector("_offset", offsetSails);
        }
    }
}
