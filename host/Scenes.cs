// The game's scenes, built by code as a Unity scene file would hold them: 0 the logo scene, 1 the game scene.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Scene 0 is built by BuildLogo and scene 1 by GameScene.Build.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register(0, "Logo", BuildLogo);
        SceneManager.Register(1, "Game", GameScene.Build);
    }

    static void BuildLogo()
    {
        var canvas = new GameObject("Canvas", typeof(Canvas));
        new GameObject("EventSystem", typeof(EventSystem));
        // There are two logo images, and the second one starts hidden.
        var logos = Children(canvas, "Logo", 2, typeof(Image));
        logos[1].SetActive(false);
        // Four emoji animations, each with three Part images, and all of them start hidden.
        var emojiAnims = Children(canvas, "EmojiAnim", 4);
        foreach (GameObject anim in emojiAnims)
        {
            Children(anim, "Part", 3, typeof(Image));
            anim.SetActive(false);
        }
        var emoji = Children(canvas, "Emoji", 3, typeof(Image));
        var black = Child(canvas, "BlackScreen", typeof(Image), typeof(H_blackScreen));
        // H_logos receives the logos, the animations, the emoji transforms, and the black screen's
        // H_blackScreen as antibag.
        var logo = Child(canvas, "Logos", typeof(H_logos)).GetComponent<H_logos>();
        logo.logos = logos;
        logo.emoji_anims = emojiAnims;
        logo.emoji = Array.ConvertAll(emoji, e => e.transform);
        logo.antibag = black.GetComponent<H_blackScreen>();
        // One loading-screen object, hidden at start.
        logo.loadingScreenObjects = Children(canvas, "Loading", 1);
        logo.loadingScreenObjects[0].SetActive(false);
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        // SetParent with false keeps the new object's local position, rotation and scale.
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static GameObject[] Children(GameObject parent, string name, int count, params Type[] components)
    {
        var list = new GameObject[count];
        // Each name gets its index as a suffix, as in Logo0 and Logo1.
        for (int i = 0; i < count; i++) list[i] = Child(parent, name + i, components);
        return list;
    }
}
