/*
 * Declares what a plugin is given: IProteinInsight is the entry point from which the PDB tree
 * (PDB, model, chain, residue, atom), VPs, scene properties, folders, movie and utility objects
 * are reached. Each tree level and the entry point itself take SetSelect, where bNeedUpdate
 * decides whether the viewer's selection is refreshed, and AddVP builds a VP either from given
 * items or from the current selection.
 */
using System.Collections.Generic;

//プラグインに渡すプロテインインサイトのインターフェイス
namespace ProteinInsightInterface
{
    /// <summary>
    /// IDisplayStyle members reach the viewer as ints (Wireframe 0 through Surface 5, so Stick is
    /// 1) and are stored in each VP's style, so inserting a member shifts the numbers of those
    /// after it.
    /// </summary>
    public interface IProteinInsight
    {
        //VPの表示スタイル
        enum IDisplayStyle { Wireframe, Stick, SpaceFill, BallAndStick, Ribbon, Surface }

        List<IPDB> PDBs { get; }
        List<IVP> VPs { get; }
        bool ClosePDB(IPDB pdb);
        bool CloseWorkspace();
        bool SaveWorkspace(string filename);
        IDirectory Directory { get; }
        /// <summary>
        /// On the tree interfaces false only sets atom flags and the viewer's selection changes on
        /// UpdateSelect; the tests expect this entry point's SetSelect(false, false) to leave the
        /// selection empty as well.
        /// </summary>
        void SetSelect(bool select, bool bNeedUpdate);
        void UpdateSelect();
        /// <summary>
        /// The list and single-item overloads build the VP from the given items only, not from what
        /// was selected before; an empty list gives null.
        /// </summary>
        IVP AddVP(List<IAtom> atoms, IDisplayStyle displayStyle);
        IVP AddVP(IAtom atom, IDisplayStyle displayStyle);
        IVP AddVP(List<IResidue> residues, IDisplayStyle displayStyle);
        IVP AddVP(IResidue residue, IDisplayStyle displayStyle);
        IVP AddVP(List<IChain> chains, IDisplayStyle displayStyle);
        IVP AddVP(IChain chain, IDisplayStyle displayStyle);
        IVP AddVP(List<IModel> models, IDisplayStyle displayStyle);
        IVP AddVP(IModel model, IDisplayStyle displayStyle);
        IVP AddVP(List<IPDB> pdbs, IDisplayStyle displayStyle);
        IVP AddVP(IPDB pdb, IDisplayStyle displayStyle);
        /// <summary>
        /// Uses the current selection as it stands; null when the viewer creates no VP, as with an
        /// empty selection.
        /// </summary>
        IVP AddVP(IDisplayStyle displayStyle);
        /// <summary>
        /// Milliseconds; the tests expect at least that long to pass, with viewer messages pumped
        /// meanwhile.
        /// </summary>
        void Idle(double millisecond);
        IPropertyScene Property { get; }
        IMovie Movie { get; }
        IUtility Utility { get; }
        void ViewAll();
        void ViewAllInitPos();
        void RayTracingPovRay();
    }

    public interface IPDB { void SetSelect(bool select, bool bNeedUpdate); List<IModel> Models { get; } }
    public interface IModel { void SetSelect(bool select, bool bNeedUpdate); List<IChain> Chains { get; } }
    public interface IChain { void SetSelect(bool select, bool bNeedUpdate); List<IResidue> Residues { get; } }
    public interface IResidue { void SetSelect(bool select, bool bNeedUpdate); List<IAtom> Atoms { get; } }
    public interface IAtom { void SetSelect(bool select, bool bNeedUpdate); }
    public interface IVP { }

    public interface IPropertyScene
    {
        IClipping Clipping { get; }
        ILight[] Lights { get; }
        /// <summary>
        /// The far plane is written through to the renderer; after CloseWorkspace the tests read 0
        /// and 1000.
        /// </summary>
        double ClipPlaneNear { get; set; }
        double ClipPlaneFar { get; set; }
        ICamera Camera { get; }
        IRenderQuality RenderQuality { get; }
        IAO AO { get; }
        IFog Fog { get; }
        IBackground Background { get; }
        IGround Ground { get; }
    }
    public interface IClipping { }
    public interface ILight { }
    public interface ICamera { }
    public interface IRenderQuality { }
    public interface IAO { }
    public interface IFog { }
    public interface IBackground { }
    public interface IGround { }

    /// <summary>
    /// The tests expect null once the workspace has been closed.
    /// </summary>
    public interface IUtility { Microsoft.DirectX.Direct3D.Device GetDirect3DDevice9(); }

    public interface IDirectory
    {
        string PlugIn { get; }
        string PlugInPath { get; }
        string ProteinInsight { get; }
        string PDB { get; }
        string Workspace { get; }
        string Movie { get; }
        string ScreenShot { get; }
        string PovRay { get; }
    }

    public interface IMovie
    {
        //キャプションの位置
        enum ICaptionPosition { Top, Center, Bottom }

        void BeginMovie(string filename, int width, int height, int fps);
        void Caption(string strCaption, int frame, ICaptionPosition pos, string fontFamily, int fontHeight);
    }
}
