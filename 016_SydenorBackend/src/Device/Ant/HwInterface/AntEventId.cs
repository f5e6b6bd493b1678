namespace Sydenor.Backend.Device.Ant.HwInterface
{
    /// <summary>
    /// Event code of a channel response event; the hex suffix in each name repeats the code.
    /// </summary>
    public enum AntEventId : byte
    {
        EventRxSearchTimeout0X01 = 0x01,
        EventChannelClosed0X07 = 0x07,
        EventRxFailGoToSearch0X08 = 0x08
    }
}
