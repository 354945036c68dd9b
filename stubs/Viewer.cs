// Stand-in for the native viewer (MFC app, frame and view, Direct3D renderer, Win32) that the
// plug-in interface reaches through Module1: not a renderer. It keeps the native structs in
// unmanaged memory, loads PDB files (ATOM/HETATM lines) into a viewer "window", and records
// what it is asked to do so that a run can read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

unsafe struct CString { public char* m_pszData; }
struct CWinApp { }
unsafe struct CProteinVistaApp
{
    public CString m_strPlugInDirectory, m_strPlugInPath, m_strProteinInsightDirectory, m_strPDBDirectory,
        m_strWorkspaceDirectory, m_strMovieDirectory, m_strScreenShotDirectory, m_strPovRayDirectory;
}
unsafe struct AFX_MODULE_STATE { public CWinApp* m_pCurrentWinApp; }
struct CWnd { public IntPtr m_hWnd; }
struct CFrameWnd { public IntPtr m_hWnd; }
struct CView { public IntPtr m_hWnd; }
struct CProteinVistaView { public IntPtr m_hWnd; }
unsafe struct CProteinVistaRenderer { public float m_fNear, m_fFar; public void* m_g_pd3dDevice; }
struct CAtom { public int m_nModel; public char m_chainID; public int m_nResidue; public bool m_bSelect; }
unsafe struct CPDB { public int m_nNo; public int m_nAtom; public CAtom* m_pAtom; public CString m_strFilename; }
unsafe struct CVP { public int m_nStyle; public int m_nAtom; public CAtom** m_ppAtom; }

static unsafe class Module1
{
    private static readonly AFX_MODULE_STATE* s_pModuleState = Alloc<AFX_MODULE_STATE>(1);
    private static CFrameWnd* s_pFrame;
    private static CProteinVistaView* s_pView;
    private static CProteinVistaRenderer* s_pRenderer;
    private static readonly List<IntPtr> s_listPDB = new List<IntPtr>();   // CPDB*
    private static readonly List<IntPtr> s_listVP = new List<IntPtr>();    // CVP*
    private static bool s_bInvalid;
    public static readonly List<IntPtr> Selection = new List<IntPtr>();    // CAtom*: 現在の選択
    public static readonly List<string> Commands = new List<string>();     // ViewAll等の実行記録
    public static int Redraws;

    static Module1()
    {
        // アプリのフォルダはプログラムのフォルダの下。PlugInPathは空(実行中のプラグインは無い)
        CProteinVistaApp* pApp = Alloc<CProteinVistaApp>(1);
        string strBase = AppContext.BaseDirectory;
        pApp->m_strProteinInsightDirectory = Str(strBase);
        pApp->m_strPlugInDirectory = Str(Path.Combine(strBase, "PlugIn"));
        pApp->m_strPDBDirectory = Str(Path.Combine(strBase, "PDB"));
        pApp->m_strWorkspaceDirectory = Str(Path.Combine(strBase, "Workspace"));
        pApp->m_strMovieDirectory = Str(Path.Combine(strBase, "Movie"));
        pApp->m_strScreenShotDirectory = Str(Path.Combine(strBase, "ScreenShot"));
        pApp->m_strPovRayDirectory = Str(Path.Combine(strBase, "PovRay"));
        s_pModuleState->m_pCurrentWinApp = (CWinApp*)pApp;
    }
    private static T* Alloc<T>(int count) where T : unmanaged => (T*)NativeMemory.AllocZeroed((nuint)(count * sizeof(T)));
    private static CString Str(string s) => new CString { m_pszData = (char*)Marshal.StringToHGlobalUni(s) };

    //ホストの起動: ビューアのウィンドウを開き、PDBファイルを読み込む(番号は1から)
    public static void OpenViewer(params string[] files)
    {
        if (s_pFrame != null)
            SendMessageA(s_pFrame->m_hWnd, 0x10, 0, 0);
        s_pFrame = Alloc<CFrameWnd>(1);
        s_pFrame->m_hWnd = (IntPtr)s_pFrame;
        s_pView = Alloc<CProteinVistaView>(1);
        s_pView->m_hWnd = (IntPtr)s_pView;
        s_pRenderer = Alloc<CProteinVistaRenderer>(1);
        s_pRenderer->m_fNear = 1;
        s_pRenderer->m_fFar = 1000;
        s_pRenderer->m_g_pd3dDevice = Alloc<byte>(1);
        Commands.Clear();
        Redraws = 0;
        foreach (string file in files)
            s_listPDB.Add((IntPtr)LoadPdb(file, s_listPDB.Count + 1));
    }
    private static CPDB* LoadPdb(string file, int nNo)
    {
        List<CAtom> listAtom = new List<CAtom>();
        int nModel = 1;
        foreach (string line in File.ReadLines(file))
        {
            if (line.StartsWith("MODEL"))
                nModel = int.Parse(line.Substring(5).Trim());
            else if (line.StartsWith("ATOM") || line.StartsWith("HETATM"))
                listAtom.Add(new CAtom { m_nModel = nModel, m_chainID = line[21], m_nResidue = int.Parse(line.Substring(22, 4)) });
        }
        CPDB* pPDB = Alloc<CPDB>(1);
        pPDB->m_nNo = nNo;
        pPDB->m_nAtom = listAtom.Count;
        pPDB->m_pAtom = Alloc<CAtom>(listAtom.Count);
        listAtom.CopyTo(new Span<CAtom>(pPDB->m_pAtom, listAtom.Count));
        pPDB->m_strFilename = Str(Path.GetFullPath(file));
        return pPDB;
    }

    public static CProteinVistaRenderer* GetProteinVistaRenderer() => s_pRenderer;
    public static CView* GetActiveView() => (CView*)s_pView;
    public static AFX_MODULE_STATE* AfxGetModuleState() => s_pModuleState;
    public static bool IsEmpty(CString* pString) => pString->m_pszData == null || *pString->m_pszData == '\0';
    public static char* GetString(CString* pString) => pString->m_pszData;
    public static uint GetTickCount() => (uint)Environment.TickCount64;

    public static IntPtr GetParent(IntPtr hWnd) => s_pView != null && hWnd == s_pView->m_hWnd ? s_pFrame->m_hWnd : IntPtr.Zero;
    /// <summary>
    /// MFC's CWnd::FromHandle gives a temporary CWnd for a window handle it has no object for; this
    /// stub gives null for every handle except the frame's.
    /// </summary>
    public static CWnd* FromHandle(IntPtr hWnd) => s_pFrame != null && hWnd == s_pFrame->m_hWnd ? (CWnd*)s_pFrame : null;
    //WM_CLOSE(0x10)をフレームに送るとウィンドウを閉じる
    public static int SendMessageA(IntPtr hWnd, uint message, int wParam, int lParam)
    {
        if (message != 0x10 || FromHandle(hWnd) == null)
            return 0;
        NativeMemory.Free(s_pRenderer->m_g_pd3dDevice);
        NativeMemory.Free(s_pRenderer);
        NativeMemory.Free(s_pView);
        NativeMemory.Free(s_pFrame);
        s_pRenderer = null;
        s_pView = null;
        s_pFrame = null;
        s_listPDB.Clear();   // PDBのメモリはラッパーが指し続けるため解放しない
        s_listVP.Clear();
        Selection.Clear();
        return 0;
    }

    //再描画の要求はメッセージポンプで実行される
    public static void InvalidateRender(CProteinVistaRenderer* pRenderer) => s_bInvalid = true;
    public static void PumpMessage()
    {
        if (s_bInvalid)
            Redraws++;
        s_bInvalid = false;
    }
    public static void MessagePump() => PumpMessage();
    public static void ViewAll(CProteinVistaRenderer* pRenderer) => Commands.Add("ViewAll");
    public static void ViewInitPos(CProteinVistaRenderer* pRenderer) => Commands.Add("ViewInitPos");
    public static void RayTracingPovRay(CProteinVistaRenderer* pRenderer) => Commands.Add("RayTracingPovRay");

    public static List<IntPtr> GetPDBs(CProteinVistaView* pView) => s_listPDB;
    public static void UnloadPdb(CProteinVistaView* pView, int nNo) => s_listPDB.RemoveAll(p => ((CPDB*)p)->m_nNo == nNo);
    //ワークスペースのファイルにロードされているPDBファイルを書く
    public static void SaveWorkspace(CWinApp* pApp, string filename)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
        File.WriteAllLines(filename, s_listPDB.ConvertAll(p => new string(((CPDB*)p)->m_strFilename.m_pszData)));
    }

    //選択フラグの立った原子を現在の選択にする
    public static void UpdateSelect(CProteinVistaRenderer* pRenderer)
    {
        Selection.Clear();
        foreach (IntPtr p in s_listPDB)
        {
            CPDB* pPDB = (CPDB*)p;
            for (int i = 0; i < pPDB->m_nAtom; i++)
                if (pPDB->m_pAtom[i].m_bSelect)
                    Selection.Add((IntPtr)(pPDB->m_pAtom + i));
        }
    }
    public static List<IntPtr> GetVPs(CProteinVistaRenderer* pRenderer) => s_listVP;
    //現在の選択からVPを作る。選択が空ならnull
    public static CVP* AddVP(CProteinVistaRenderer* pRenderer, int nStyle)
    {
        if (Selection.Count == 0)
            return null;
        CVP* pVP = Alloc<CVP>(1);
        pVP->m_nStyle = nStyle;
        pVP->m_nAtom = Selection.Count;
        pVP->m_ppAtom = (CAtom**)Alloc<IntPtr>(Selection.Count);
        Selection.CopyTo(new Span<IntPtr>(pVP->m_ppAtom, Selection.Count));
        s_listVP.Add((IntPtr)pVP);
        return pVP;
    }
}
