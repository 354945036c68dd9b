/*
 * Exposes the native renderer and application state to plug-ins through the
 * ProteinInsightInterface types. CDotNetProteinInsight is the root object: its constructor builds
 * the movie, utility and directory helpers, and WorkspaceInit must run before the PDB list, VP
 * list and scene properties are non-null. Most scene, view and selection members fetch the current
 * renderer from Module1 on each call. They do nothing, or return a fallback value, when it is
 * null. After a change they ask Module1 to invalidate the render and pump messages, so the window
 * repaints before control returns. Directory paths are read from the current application object on
 * every access.
 */
using System;
using System.Text;
using System.Collections.Generic;
using ProteinInsightInterface;

//クリッピング平面、SCIくくり用、シーンプロパティ管理クラス
[Serializable]
class CDotNetPropertyScene : IPropertyScene
{
    /// <summary>
    /// All fields stay null until Init runs, so a CDotNetPropertyScene built by the constructor
    /// alone returns null from every field-backed getter.
    /// </summary>
    private IClipping m_clipping = null;  
    private ILight[] m_arrayLights = null;
    private ICamera m_camera = null;
    private IRenderQuality m_renderQuality = null;
    private IAO m_AO = null;
    private IFog m_fog = null;
    private IBackground m_background = null;
    private IGround m_ground = null;
    public CDotNetPropertyScene() {}
    /// <summary>
    /// Replaces every sub-object on each call, so references taken from the getters before a second
    /// Init keep pointing at the old instances.
    /// </summary>
    public virtual unsafe void Init()  //初期化関数
    {
        m_clipping = new CDotNetClipping(0,0); //クリップ平面を管理するクラス
   
        //現在２つの光源をサポートしているため配列サイズ２
        m_arrayLights = new ILight[2];
        // Each light's constructor argument matches its array slot, and its own Init runs before
        // it is stored.
        CDotNetLight pLight0 = new CDotNetLight(0);
        pLight0.Init();
        m_arrayLights[0] = pLight0;
        CDotNetLight pLight1 = new CDotNetLight(1);
        pLight1.Init();
        m_arrayLights[1] = pLight1; 
        //カメラを管理するクラス作成
        m_camera = new CDotNetCamera();
        //レンダリングの品質を管理するクラス作成
        m_renderQuality = new CDotNetSceneRenderQuality();
        //AOを管理するクラス作成
        m_AO = new CDotNetAO();
        //フォグを管理するクラス作成
        m_fog = new CDotNetFog();
        //背景を管理するクラス作成
        m_background = new CDotNetBackground();
        //地面を管理するクラス作成
        m_ground = new CDotNetGround();

        return;
    }
    //クリッピング平面を管理するIClipping classを返す。
    public virtual IClipping Clipping { get { return m_clipping;} }
    //光源情報を管理するIライトclassを返す。
    public virtual ILight[] Lights { get { return m_arrayLights; } }
    //近クリッピング平面をカメラからの距離で指定
    public virtual unsafe double ClipPlaneNear
    {
        get
        {
            // The renderer is looked up on every access rather than cached, so the value follows
            // whichever renderer Module1 currently returns.
            CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
            if (pProteinVistaRenderer != null)
            {
                return pProteinVistaRenderer->m_fNear; 
            }
            // With no renderer the near plane reads as 0 and the far plane as 1000, so callers get
            // a 0 to 1000 range rather than an error.
            return 0;
        }
        set
        {
            CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
            if (pProteinVistaRenderer != null)
            {
                // The value is narrowed to float, so a later read can differ slightly from the
                // double that was set; the render is then invalidated so the new plane shows on
                // the next frame.
                pProteinVistaRenderer->m_fNear = (float)value;
                Module1.InvalidateRender(pProteinVistaRenderer);
            }
            // Messages are pumped even when no renderer exists, so plug-ins calling this setter
            // always give the UI a chance to run.
            Module1.PumpMessage();
            
        }
    }
    //遠クリッピング平面をカメラからの距離で指定
    public virtual unsafe double ClipPlaneFar
    {
        get
        {
            CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
            if (pProteinVistaRenderer != null)
            {
                return pProteinVistaRenderer->m_fFar;
            }
            // Fallback far distance when no renderer exists, paired with the near fallback of 0.
            return 1000;
        } 
        set
        {
            CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
            if (pProteinVistaRenderer != null)
            {
                pProteinVistaRenderer->m_fFar = (float)value;
                Module1.InvalidateRender(pProteinVistaRenderer);
            }
            Module1.PumpMessage();

        }
    }
    public virtual ICamera Camera { get { return m_camera; } }//カメラの情報を管理するIカメラclassを返す。
    public virtual IRenderQuality RenderQuality { get { return m_renderQuality; } }//レンダリングの品質を管理するIレンダリング品質classを返す。
    public virtual IAO AO { get { return m_AO; } }//AOを管理するIAO_classを返す。
    public virtual IFog Fog { get { return m_fog; } }//フォグを管理するIフォグclassを返す。
    public virtual IBackground Background { get { return m_background; } }             //背景情報を管理するIBackgroundclassを返す。
    public virtual IGround Ground { get { return m_ground; } }//地面情報を管理するIGroundclassを返す。
} //CDotNetPropertyScene

//DirectXの情報を管理するクラス
[Serializable]
class CDotNetUtility : IUtility
{
    /// <summary>
    /// Keeps no state of its own; the Direct3D device comes from the current renderer each time it
    /// is requested, so Init has nothing to set up.
    /// </summary>
    public CDotNetUtility() {}
    public virtual void Init() {  }      
    /// <summary>
    /// Returns null when no renderer exists; otherwise builds a new managed Device around the
    /// renderer's native device pointer on every call, so two calls give two different wrapper
    /// objects.
    /// </summary>
    public virtual unsafe Microsoft.DirectX.Direct3D.Device GetDirect3DDevice9()//IDirect3DDevice9ポインタを返す。
    {
        CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
        if (pProteinVistaRenderer != null)
            return new Microsoft.DirectX.Direct3D.Device(new IntPtr(pProteinVistaRenderer->m_g_pd3dDevice));

        return null;
    }

} //CDotNetUtility

//Movieを保存するクラス
[Serializable]
partial class CDotNetMovie : IMovie
{
    /// <summary>
    /// The filename and frame lists are created once and never reassigned; the constructor's
    /// defaults, "Temp.wmv", a width and height of -1 and 10 fps, hold until BeginMovie supplies
    /// settings.
    /// </summary>
    private readonly List<string> m_listImageFilename = new List<string>();
    private readonly List<int> m_listImageFrame = new List<int>();
    private string m_movieFilename = null;
    private int m_width;
    private int m_height;
    private int m_fps;

    public CDotNetMovie()
    {
        m_movieFilename = "Temp.wmv";
        m_width = -1;
        m_height = -1;
        m_fps = 10;
    }

    public virtual void Init() {}
    

    public virtual void BeginMovie(string filename, int width, int height, int fps)//画像からムービーの作成
    {
        // CancelMovie is called while the fields still hold the previous movie's filename, size
        // and fps; the new values are written only after it returns.
        CancelMovie();
                   
        m_movieFilename = filename;    //filename:    ムービーのファイル名。拡張子はwmv以外はエラー
        m_width = width;
        m_height = height;
        m_fps = fps;                  //fps:         ムービーのFPS 0はエラー
        return;
    }      

    //フレームにキャプションを挿入
    public virtual void Caption(string strCaption, int frame, IMovie.ICaptionPosition pos, string fontFamily, int fontHeight)
    {
    } 
} //CDotNetMovie

//各種ディレクトリを返すクラス
[Serializable]
class CDotNetDirectory : IDirectory
{
    /// <summary>
    /// Each getter in this class reads one string member of the current application object. When
    /// Module1.IsEmpty reports the member non-empty, it returns a new managed string built from it;
    /// otherwise it returns null. Callers must therefore test for null rather than for an empty
    /// string.
    /// </summary>
    public virtual unsafe string PlugIn
    {
        get
        {
            // The application object is taken from the MFC module state on each access, so the
            // path reflects its current value, not one captured at start-up.
            CProteinVistaApp* pApp = (CProteinVistaApp*)Module1.AfxGetModuleState()->m_pCurrentWinApp;
            if (!Module1.IsEmpty(&pApp->m_strPlugInDirectory))
                return new string(Module1.GetString(&pApp->m_strPlugInDirectory));
            return null;
        }
    }
    public virtual unsafe string PlugInPath
    {
        get
        {
            CProteinVistaApp* pApp = (CProteinVistaApp*)Module1.AfxGetModuleState()->m_pCurrentWinApp;
            if (!Module1.IsEmpty(&pApp->m_strPlugInPath))
                return new string(Module1.GetString(&pApp->m_strPlugInPath));
            return null;
        }
    }
    public virtual unsafe string ProteinInsight
    {
        get
        {
            CProteinVistaApp* pApp = (CProteinVistaApp*)Module1.AfxGetModuleState()->m_pCurrentWinApp;
            if (!Module1.IsEmpty(&pApp->m_strProteinInsightDirectory))
                return new string(Module1.GetString(&pApp->m_strProteinInsightDirectory));
            return null;
        }
    }
    public virtual unsafe string PDB
    {
        get
        {
            CProteinVistaApp* pApp = (CProteinVistaApp*)Module1.AfxGetModuleState()->m_pCurrentWinApp;
            if (!Module1.IsEmpty(&pApp->m_strPDBDirectory))
                return new string(Module1.GetString(&pApp->m_strPDBDirectory));
            return null;
        }
    }
    public virtual unsafe string Workspace
    {
        get
        {
            CProteinVistaApp* pApp = (CProteinVistaApp*)Module1.AfxGetModuleState()->m_pCurrentWinApp;
            if (!Module1.IsEmpty(&pApp->m_strWorkspaceDirectory))
                return new string(Module1.GetString(&pApp->m_strWorkspaceDirectory));
            return null;
        }
    }
    public virtual unsafe string Movie
    {
        get
        {
            CProteinVistaApp* pApp = (CProteinVistaApp*)Module1.AfxGetModuleState()->m_pCurrentWinApp;
            if (!Module1.IsEmpty(&pApp->m_strMovieDirectory))
                return new string(Module1.GetString(&pApp->m_strMovieDirectory));
            return null;
        }
    }
    public virtual unsafe string ScreenShot
    {
        get
        {
            CProteinVistaApp* pApp = (CProteinVistaApp*)Module1.AfxGetModuleState()->m_pCurrentWinApp;
            if (!Module1.IsEmpty(&pApp->m_strScreenShotDirectory))
                return new string(Module1.GetString(&pApp->m_strScreenShotDirectory));
            return null;
        }
    }
    public virtual unsafe string PovRay
    {
        get
        {
            CProteinVistaApp* pApp = (CProteinVistaApp*)Module1.AfxGetModuleState()->m_pCurrentWinApp;
            if (!Module1.IsEmpty(&pApp->m_strPovRayDirectory))
                return new string(Module1.GetString(&pApp->m_strPovRayDirectory));
            return null;
        }
    }
    /// <summary>
    /// Holds no fields; every directory is read live, so one instance serves for the owner's whole
    /// lifetime.
    /// </summary>
    public CDotNetDirectory() {}
}


//プロテインインサイトのトップにあたるクラス
//他のインターフェイスから二階部分として紐ついているクラス
[Serializable]
partial class CDotNetProteinInsight : IProteinInsight, IDisposable
{
    /// <summary>
    /// m_arrayPDB, m_arrayVP and m_pPropertyScene are filled only by WorkspaceInit and cleared by
    /// WorkspaceDestroy, ReleaseAll and FinalRelease. The movie, utility and directory helpers are
    /// set by the constructor.
    /// </summary>
    private List<IPDB> m_arrayPDB;
    private List<IVP> m_arrayVP;

    private CDotNetPropertyScene m_pPropertyScene;
    private CDotNetMovie m_pMovie;
    private CDotNetUtility m_pUtility;
    private CDotNetDirectory m_directory;

    /// <summary>
    /// In a fresh instance both null checks pass, so every object gets its own movie and utility,
    /// each already Init-ed; the workspace lists stay null until WorkspaceInit.
    /// </summary>
    public CDotNetProteinInsight() 
    {
        //局所変数初期化
        if (m_pMovie == null)
        {
            m_pMovie = new CDotNetMovie(); //ムービー、フレームバッファを管理するクラス
            m_pMovie.Init();
        }
        if (m_pUtility == null)
        {
            m_pUtility = new CDotNetUtility(); //DirectXの情報を管理するクラス
            m_pUtility.Init();
        }
        m_directory = new CDotNetDirectory(); //各種ディレクトリを返すクラス
        return;
    }
    //ワークスペース、ムービー、ユーティリティの解放(Dispose時)
    private void ReleaseAll()
    {
        // Dropping the workspace references before the first GC.Collect makes them eligible for
        // that collection unless other code still holds them; the movie and utility are cleared
        // and a second collection follows.
        m_arrayVP = null;
        m_pPropertyScene = null;
        m_arrayPDB = null;
        System.GC.Collect();
        m_pMovie = null;
        m_pUtility = null;
        System.GC.Collect();
    }
    //ワークスペース、ムービー、ユーティリティの解放(ファイナライズ時)
    private void FinalRelease()
    {
        // Same steps as ReleaseAll; this copy is the one reached from the finalizer through
        // Dispose(false).
        m_arrayVP = null;
        m_pPropertyScene = null;
        m_arrayPDB = null;
        System.GC.Collect();
        m_pMovie = null;
        m_pUtility = null;
        System.GC.Collect();
    }
    //ワークスペース初期化
    public void WorkspaceInit()
    {
        //ワークスペース関係開始
        m_arrayVP = null;       //VPを保持するクラス 開放重要
        // Everything is nulled and collected first, so the checks below always rebuild fresh lists
        // and a new scene; lists a plug-in obtained earlier are no longer the ones this object
        // returns.
        m_pPropertyScene = null;//PropertySceneを保持するクラス
        m_arrayPDB = null;      //pdbを保持するクラス 開放重要
        System.GC.Collect();
        if (m_arrayVP == null)  //vpオブジェクトを保持するクラス インスタンス化
            m_arrayVP = new List<IVP>();
        if (m_pPropertyScene == null) //プロパティ情報を初期化する上位クラスの作成
        {
            m_pPropertyScene = new CDotNetPropertyScene();
            m_pPropertyScene.Init();
        }
        if (m_arrayPDB == null) //ロードされているpdbを管理するクラス インスタンス化
            m_arrayPDB = new List<IPDB>();
        // Init is called last, once both lists and the scene object are in place.
        Init();
    }
    //ワークスペースの解放
    public void WorkspaceDestroy()
    {
        //ワークスペース関係開始
        m_arrayVP = null;         //VPを保持するクラス 開放重要
        m_pPropertyScene = null;  //PropertySceneを保持するクラス
        m_arrayPDB = null;        //pdbを保持するクラス 開放重要
        // After this, PDBs, VPs and Property return null until WorkspaceInit runs again.
        System.GC.Collect();
    }

    public virtual List<IPDB> PDBs { get { return m_arrayPDB; } }//データベース上のすべてのPDBを管理するIPDB classを返す

    public virtual List<IVP> VPs //VPを管理するIVP classをすべて返す。
    {
        get
        {
            // UpdateSelections runs on every read, so each access of VPs does that work before
            // handing back the live list itself, not a copy.
            UpdateSelections();
            return m_arrayVP;
        }
    }
    
    public virtual unsafe bool ClosePDB(IPDB pdb) //pdbを消去
    {
        CView* pActiveView = Module1.GetActiveView();
        if (pActiveView != null)
        {
            // The argument must be a CDotNetPDB, or the cast throws InvalidCastException; the PDB
            // is passed to the view by its native m_nNo, and nothing is unloaded when no view is
            // active.
            Module1.UnloadPdb((CProteinVistaView*)pActiveView, ((CDotNetPDB)pdb).GetPDB()->m_nNo);
        }
        // Init and the repaint run whether or not a view was found, and the method reports true in
        // every case.
        Init();
        CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
        if (pProteinVistaRenderer != null)
        {
            Module1.InvalidateRender(pProteinVistaRenderer);
        }
        Module1.PumpMessage();
        Module1.MessagePump();
        return true;
    }
    public virtual unsafe bool CloseWorkspace() //ワークスペースを閉じます
    {
        CView* pActiveView = Module1.GetActiveView();
        if (pActiveView != null)
        {
            CFrameWnd* pFrame = (CFrameWnd*)Module1.FromHandle(Module1.GetParent(pActiveView->m_hWnd));
            if (pFrame != null)
            {
                // Sends a message straight to the frame that parents the active view; with no
                // active view or no frame nothing is sent, and true is returned either way.
                Module1.SendMessageA(pFrame->m_hWnd, 0x10, 0, 0);
            }
        }
        return true;
    }
    public virtual unsafe bool SaveWorkspace(string filename)         //ワークスペースを保存、ワークスペースの情報には（PDBlst格納位置、ビュー情報、確本情報、測定（範囲の保持）情報、スキャン(編集)情報などがある)。
    {
        // The current application object and the filename go to Module1.SaveWorkspace unchanged;
        // the result is always true, so a failed save is not reported through the return value.
        Module1.SaveWorkspace(Module1.AfxGetModuleState()->m_pCurrentWinApp, filename);
        return true;
    }


    public virtual IDirectory  Directory { get { return m_directory; } }
    #region 選択関係

    public virtual void SetSelect(bool select, bool bNeedUpdate )
    {
        // Each entry is cast to CDotNetPDB, so the list may hold only that type. It must also not
        // be null, as it is before WorkspaceInit or after WorkspaceDestroy. Each PDB is changed
        // without its own update, and UpdateSelect below does one refresh for all of them.
        foreach (CDotNetPDB pdb in m_arrayPDB)
        {
            pdb.SetSelect(select, false);
        }

        UpdateSelect();
    }
    /// <summary>
    /// Two separate renderer lookups: the first passes the renderer to Module1.UpdateSelect, the
    /// second invalidates the render; then both PumpMessage and MessagePump run, so the change
    /// appears before return.
    /// </summary>
    public virtual unsafe void UpdateSelect()
    {
        {
            CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
            if (pProteinVistaRenderer != null)  //描画基盤情報の更新
            {
                Module1.UpdateSelect(pProteinVistaRenderer);  //選択(V)ボタン　選択範囲内の情報リンクリストに格納
            }
        }
        {
            CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
            if (pProteinVistaRenderer != null)
                Module1.InvalidateRender(pProteinVistaRenderer);//描画領域更新
        }
        Module1.PumpMessage();
        Module1.MessagePump();
    }

    #endregion  選択関係

    //VPをオブジェクトに追加する。
    public virtual IVP AddVP(List<IAtom> atoms, IProteinInsight.IDisplayStyle displayStyle) 
    {
        // Every AddVP overload follows this pattern. It clears the whole selection, then selects
        // only the given items with their update flag set. Last, it hands off to
        // AddVP(displayStyle), which receives only the display style, so the selection is the only
        // way the items reach it. With an empty list nothing is selected after the clear, and
        // AddVP(displayStyle) still runs.
        SetSelect(false, false);
        foreach (IAtom atom in atoms)
        {
            atom.SetSelect(true, true);
        }

        return AddVP(displayStyle);
    }

    public virtual IVP AddVP(IAtom atom, IProteinInsight.IDisplayStyle displayStyle) 
    {
        SetSelect(false, false);
        atom.SetSelect(true, true);

        return AddVP(displayStyle);
    }

    public virtual IVP AddVP(List<IResidue> residues, IProteinInsight.IDisplayStyle displayStyle)
    {
        SetSelect(false, false);
        foreach (IResidue residue in residues)
        {
            residue.SetSelect(true, true);
        }

        return AddVP(displayStyle);
    }

    public virtual IVP AddVP(IResidue residue, IProteinInsight.IDisplayStyle displayStyle)
    {
        SetSelect(false, false);
        residue.SetSelect(true, true);

        return AddVP(displayStyle);
    }
    public virtual IVP AddVP(List<IChain> chains, IProteinInsight.IDisplayStyle displayStyle)      //VPをオブジェクトに追加する
    {
        SetSelect(false, false);
        foreach (IChain chain in chains)
        {
            chain.SetSelect(true, true);
        }

        return AddVP(displayStyle);
    }
    public virtual IVP AddVP(IChain chain, IProteinInsight.IDisplayStyle displayStyle) 
    {
        SetSelect(false, false);
        chain.SetSelect(true, true);

        return AddVP(displayStyle);
    }

    public virtual IVP AddVP(List<IModel> models, IProteinInsight.IDisplayStyle displayStyle)       //VPをオブジェクトに追加する。
    {
        SetSelect(false, false);
        foreach (IModel model in models)
        {
            model.SetSelect(true, true);
        }

        return AddVP(displayStyle);

    }
    public virtual IVP AddVP(IModel model, IProteinInsight.IDisplayStyle displayStyle)
    {
        SetSelect(false, false);
        model.SetSelect(true, true);

        return AddVP(displayStyle);
    } 
    public virtual IVP AddVP(List<IPDB> pdbs, IProteinInsight.IDisplayStyle displayStyle)
    {
        // A null list throws in the foreach after the selection has already been cleared, so the
        // earlier selection is lost.
        SetSelect(false, false);
        foreach (IPDB pdb in pdbs)
        {   
            pdb.SetSelect(true, true);
        }

        return AddVP(displayStyle);
    }
    public virtual IVP AddVP(IPDB pdb, IProteinInsight.IDisplayStyle displayStyle)
    {
        SetSelect(false, false);
        pdb.SetSelect(true, true);

        return AddVP(displayStyle);
    }

    public virtual unsafe void Idle(double millisecond)//指定時間メッセージポンプを処理してから返る。
    {
        // The loop repeats while the elapsed unsigned tick count is at most the requested time. So
        // Idle(50) returns once more than 50 ms have passed, and a negative value pumps exactly
        // twice. With 0 it keeps pumping until the tick count moves on. Unsigned subtraction keeps
        // the elapsed value correct across a tick-counter wraparound.
        uint iTick = Module1.GetTickCount();

        CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
        if (pProteinVistaRenderer != null)
            Module1.InvalidateRender(pProteinVistaRenderer);//描画領域更新
        Module1.PumpMessage();
        do
        {
            Module1.PumpMessage();
        } while (Module1.GetTickCount() - iTick <= millisecond);
    }
    /// <summary>
    /// Null until WorkspaceInit, and null again after WorkspaceDestroy or disposal.
    /// </summary>
    public virtual IPropertyScene Property { get { return m_pPropertyScene; } }//プロテインインサイトのシーン情報を管理するIPropertyScene classを返す。
    public virtual IMovie Movie { get { return m_pMovie; } }//ムービー、フレームバッファを管理するIムービー classを返す
    public virtual IUtility Utility { get { return m_pUtility; } }//DirectXの情報を管理するIユーティリティー classを返す。
    public virtual unsafe void ViewAll() //オブジェクト全体を表示させる
    {
        CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
        // ViewAll, ViewAllInitPos and RayTracingPovRay do nothing when no renderer exists, and
        // none of them invalidates the render or pumps messages itself.
        if (pProteinVistaRenderer != null)
            Module1.ViewAll(pProteinVistaRenderer);
    }

    public virtual unsafe void ViewAllInitPos() //ビューの回転、平行移動を初期化し、現在のオブジェクトが見えるようにカメラの移動をする 
    {
        CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
        if (pProteinVistaRenderer != null)
            Module1.ViewInitPos(pProteinVistaRenderer);
    }
    public virtual unsafe void RayTracingPovRay()//レイトレーシングをしてフレームバッファを取得する。
    {
        CProteinVistaRenderer* pProteinVistaRenderer = Module1.GetProteinVistaRenderer();
        if (pProteinVistaRenderer != null)
            Module1.RayTracingPovRay(pProteinVistaRenderer);
    }


    //Disposeパターン実装
    ~CDotNetProteinInsight() { Dispose(false); }
    /// <summary>
    /// Both branches clear the same fields and force two collections; the disposing flag only picks
    /// which helper runs.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        if (disposing) {
            ReleaseAll();
        }else{
            // このオブジェクト固有のリソースの開放処理
            FinalRelease();
        }
    }
    public void Dispose(){
        Dispose(true);
        // Suppressing finalization keeps an explicitly disposed object from repeating the release
        // in its finalizer.
        GC.SuppressFinalize(this);
    }
} //CDotNetProteinInsight
