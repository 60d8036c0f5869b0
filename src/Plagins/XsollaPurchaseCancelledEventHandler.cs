/*
 * When its handler is called with a browser-closed event, it logs the call and sets
 * HeroProperties.xsollaOrderClose.
 */
using UnityEngine;
using System;

public class XsollaPurchaseCancelledEventHandler : MonoBehaviour
{
	public event Action OnXsollaPurchaseCancelled;

	private void HandleBrowserClosedEvent (string ev)
	{
		Debug.Log ("===> Xsolla browser closed event.");
		HeroProperties.xsollaOrderClose = true;
	}
}
