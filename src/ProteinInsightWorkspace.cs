/*
 * Keeps the managed PDB and VP wrapper lists in step with the viewer's native lists, matching by
 * native pointer so a wrapper survives as long as its item stays listed, and creates VPs from the
 * viewer's current selection. Init and UpdateSelections both go through Mirror; AddVP asks Module1
 * for a VP, pumps the queued redraw and then finds the matching wrapper through VPs.
 */
using System;
using System.Collections.Generic;
using ProteinInsightInterface;

partial class CDotNetProteinInsight
{
    //listをビューアの項目(items)に合わせる: 残る項目のラッパーは保ち、新しい項目は加え、無くなった項目は除く
    private static void Mirror<T>(List<T> list, List<IntPtr> items, Func<T, IntPtr> native, Func<IntPtr, T> wrap)
    {
        // Removal first, then additions in items order: list [A, B] with items [B, C] keeps B's
        // wrapper and appends a new one for C, giving [B, C]; kept wrappers stay where they were.
        list.RemoveAll(x => !items.Contains(native(x)));
        foreach (IntPtr item in items)
        {
            if (!list.Exists(x => native(x) == item))
                list.Add(wrap(item));
        }
    }
    //m_arrayPDBをビューアにロードされているPDBに合わせる
    public virtual unsafe void Init()
    {
        CView* pActiveView = Module1.GetActiveView();
        // With no active view the list is left as it is.
        if (pActiveView != null)
            Mirror(m_arrayPDB, Module1.GetPDBs((CProteinVistaView*)pActiveView),
                pdb => (IntPtr)((CDotNetPDB)pdb).GetPDB(), p => new CDotNetPDB(this, (CPDB*)p));
    }
    //m_arrayVPをビューアのVPに合わせる(WorkspaceDestroy後はnullのまま)
    private unsafe void UpdateSelections()
    {
        CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
        if (pProteinVistaRenderer != null && m_arrayVP != null)
            Mirror(m_arrayVP, Module1.GetVPs(pProteinVistaRenderer),
                vp => (IntPtr)((CDotNetVP)vp).GetVP(), p => new CDotNetVP((CVP*)p));
    }
    //現在の選択範囲からその表示スタイルのVPを作って返す。作られなければnull
    public virtual unsafe IVP AddVP(IProteinInsight.IDisplayStyle displayStyle)
    {
        CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
        if (pProteinVistaRenderer == null)
            return null;
        // The enum goes over as an int, so Stick is 1; a null result becomes IntPtr.Zero.
        IntPtr pVP = (IntPtr)Module1.AddVP(pProteinVistaRenderer, (int)displayStyle);
        Module1.InvalidateRender(pProteinVistaRenderer);
        Module1.PumpMessage();
        // Looked up through VPs so the caller gets the same wrapper the list holds; a zero pointer
        // matches no wrapper, so a failed creation gives null.
        return VPs.Find(vp => (IntPtr)((CDotNetVP)vp).GetVP() == pVP);
    }
} //CDotNetProteinInsight

partial class CDotNetMovie
{
    //作成中のムービーを取り消す
    public virtual void CancelMovie()
    {
        // Both lists are cleared together so neither keeps entries from the cancelled movie.
        m_listImageFilename.Clear();
        m_listImageFrame.Clear();
    }
} //CDotNetMovie

//シーンプロパティの各部分を管理するクラス
[Serializable]
class CDotNetClipping : IClipping { public CDotNetClipping(int nNear, int nFar) {} }
[Serializable]
class CDotNetLight : ILight
{
    public CDotNetLight(int nLight) {}
    public virtual void Init() {}
}
[Serializable]
class CDotNetCamera : ICamera {}
[Serializable]
class CDotNetSceneRenderQuality : IRenderQuality {}
[Serializable]
class CDotNetAO : IAO {}
[Serializable]
class CDotNetFog : IFog {}
[Serializable]
class CDotNetBackground : IBackground {}
[Serializable]
class CDotNetGround : IGround {}
