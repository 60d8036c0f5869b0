/*
 * Keeps a static list of every live pickup GameObject, added in Awake and removed on destroy. It
 * also lets callers destroy the pickup's particle effects or toggle its mesh renderers.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickUp : MonoBehaviour
{
  [SerializeField]
  private ParticleSystem[] particleSystems;
  [SerializeField]
  private MeshRenderer[] meshes;
  private static List<GameObject> lst_go = new List<GameObject>();
  public bool spawnedFromLocation;
  public int Type = -1;
  public int Count = 20;

  /// <summary>
  /// Returns the shared list itself, so callers see additions and removals as they happen.
  /// </summary>
  public static List<GameObject> list => PickUp.lst_go;

  private void Awake()
  {
    if (PickUp.lst_go == null)
      PickUp.lst_go = new List<GameObject>();
    PickUp.lst_go.Add(this.gameObject);
  }

  private void OnDestroy()
  {
    if (PickUp.lst_go == null)
      return;
    PickUp.lst_go.Remove(this.gameObject);
  }

  public void DestroyParticleSystems()
  {
    for (int index = 0; index < this.particleSystems.Length; ++index)
    {
      Object.Destroy(this.particleSystems[index].gameObject);
      this.particleSystems[index] = null;
    }
  }

  public void DestroyParticleSystem(int i)
  {
    // Indices at or past the array end are ignored.
    if (i >= this.particleSystems.Length)
      return;
    Object.Destroy(this.particleSystems[i].gameObject);
    this.particleSystems[i] = null;
  }

  public void SetMeshesVisible(bool enabled)
  {
    for (int index = 0; index < this.meshes.Length; ++index)
      this.meshes[index].enabled = enabled;
  }

  /// <summary>
  /// Reports only the first renderer's state, and an empty meshes array throws.
  /// </summary>
  public bool MeshesEnabled() => this.meshes[0].enabled;
}
