using UnityEngine;

/// <summary>
/// Инициирует процесс управления парусами.
/// </summary>
public abstract class SailsController : MonoBehaviour
{
    #region Поля
    /// <summary>
    /// Set by each SetSails implementation and exposed through WindAllowed.
    /// </summary>
    protected bool windAllowed;
    #endregion
    #region Абстрактные методы
    /// <summary>
    /// Устанавливает состояние парусов.
    /// </summary>
    /// <param name="value">Устанавливаемое состояние парусов.</param>
    public abstract void SetSails(float value);
    #endregion

    #region Свойства
    public bool WindAllowed { get { return windAllowed; } }
    #endregion
}
