/*
 * Order for packet resources, typed downloadResOrder. deleteself empties the pending list, and
 * deleteNeedHandleRes drops entries by path.
 */
using ObdaZa;

public class PacketResDownloadOrder : ObdaZa.DownloadOrderBase
{
    public PacketResDownloadOrder() : base()
    {
        this.type = OrderType.downloadResOrder;
    }
    public override void deleteself()
    {
        needhandleRes.Clear();
    }
    public override void deleteNeedHandleRes(string name)
    {
        // Walks backwards so RemoveAt keeps the unvisited indexes valid; every matching entry is
        // marked ResState_UseRemote before it is removed.
        for (int i = needhandleRes.Count - 1; i >= 0; i--)
        {
            PacketResInfo target = needhandleRes[i] as PacketResInfo;
            if (target.path == name)
            {
                target.state = ResState.ResState_UseRemote;
                needhandleRes.RemoveAt(i);
            }
        }
    }
}
