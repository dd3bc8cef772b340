/*
 * Declares two delegate signatures that pass a sender and a VSTabItem to handlers.
 */
namespace SDecryptControls
{
    public delegate void ItemAddedEventHandler(object sender, VSTabItem vsTabItem);

    public delegate void ItemRemovedEventHandler(object sender, VSTabItem vsTabItem);
}
