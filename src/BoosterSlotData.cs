/// <summary>
/// Holds maxSlots booster slots and one price per slot index. The BoosterSlot constructor defaults
/// to locked, but elements of the new array start zeroed, so locked is false until a slot is
/// assigned.
/// </summary>
public class BoosterSlotData
{
    public static readonly int maxSlots = 3;

    public static readonly int[] slotPrices = new int[] {
        0,
        4000,
        10000,
    };

    public struct BoosterSlot
    {
        public AbstractBooster booster;
        public bool selected;
        public bool locked;

        public BoosterSlot(AbstractBooster booster = null, bool selected = false, bool locked = true)
        {
            this.booster = booster;
            this.selected = selected;
            this.locked = locked;
        }
    }

    public BoosterSlot[] slots = new BoosterSlot[maxSlots];
}
