/*
 * Declares three enums that name entity actions, control display modes and slot states; none sets
 * explicit values, so each counts from 0.
 */
namespace NorneRia.Controls
{
    public enum EntityAction
    {
        List,
        Add,
        Delete,
        Edit,
        Undo,
        Save
    }

    public enum EntityControlMode
    {
        List,
        ReadOnly,
        ReadOnlyNoDelete,
        EditInsert,
        EditUpdate,
        Form
    }

    public enum SlotStatus
    {
        UndefinedSlot,
        Unknown,
        In,
        Out,
        InElsewhere,
        Reserved,
        Disabled
    }
}
