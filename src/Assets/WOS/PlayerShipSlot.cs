/*
 * Describes one equipment slot: its type, its base position among the profile's equipment entries,
 * and the resolved indices of its main item and two sub-items.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class PlayerShipSlot
{
	public PlayerShipSlot(AWE_global.SlotType type = AWE_global.SlotType.NONE)
	{
		this.slotType = type;
		if (type != AWE_global.SlotType.Guns)
		{
			if (type != AWE_global.SlotType.Zoom)
			{
				return;
			}
			this.profileSlotIndex = 9;
		}
		else
		{
			this.profileSlotIndex = 21;
		}
	}

	public PlayerShipSlot()
	{
	}

	public AWE_global.SlotType slotType;

	public int profileSlotIndex;

	public int _UnvrsalSysIndex;

	public int subSlot1SysIndex = -1;

	public int subSlot2SysIndex = -1;
}
