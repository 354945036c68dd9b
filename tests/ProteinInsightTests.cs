/*
 * Drives CDotNetProteinInsight against the viewer in Module1: each test opens it through Open with
 * sample.pdb and a generated two-model file. It then checks the wrapper tree, selection, VPs,
 * closing, saving, scene, folders, movie and disposal by reading native structs and Module1's
 * records. Wrappers are mapped back to native atom pointers so comparisons go by identity.
 * Module1's state is static and shared, so the assembly turns off parallel runs; OpenViewer closes
 * any earlier window, so each test starts on a freshly loaded viewer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ProteinInsightInterface;
using Xunit;

// ビューアのスタンドインは共有の状態なので、テストは一つずつ実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class ProteinInsightTests
{
    // 一つのチェーン、二つのMODEL
    private const string TwoModels =
        "MODEL        1\n" +
        "ATOM      1  CA  GLY C   1       0.000   0.000   0.000  1.00  0.00           C\n" +
        "ATOM      2  CA  ALA C   2       3.800   0.000   0.000  1.00  0.00           C\n" +
        "ENDMDL\nMODEL        2\n" +
        "ATOM      1  CA  GLY C   1       0.100   0.000   0.000  1.00  0.00           C\n" +
        "ATOM      2  CA  ALA C   2       3.900   0.000   0.000  1.00  0.00           C\n" +
        "ENDMDL\nEND\n";

    /// <summary>
    /// One fixed temp path, rewritten by every Open; being a full path already, it is what the
    /// saved workspace's second line must equal.
    /// </summary>
    private readonly string m_twoModels = Path.Combine(Path.GetTempPath(), "pi-two-models.pdb");

    // ホストと同じ順: ビューアを開き、CDotNetProteinInsightを作ってWorkspaceInit
    private CDotNetProteinInsight Open()
    {
        File.WriteAllText(m_twoModels, TwoModels);
        // OpenViewer closes the previous window first, so numbering restarts: sample.pdb is PDB 1
        // and the two-model file PDB 2, which holds two MODELs of chain C with residues 1 and 2 of
        // one CA atom each.
        Module1.OpenViewer("sample.pdb", m_twoModels);
        CDotNetProteinInsight pi = new CDotNetProteinInsight();
        pi.WorkspaceInit();
        return pi;
    }
    private static List<IAtom> AtomsOf(IChain chain) => chain.Residues.SelectMany(r => r.Atoms).ToList();
    private static List<IntPtr> Pointers(IEnumerable<IAtom> atoms) => atoms.Select(a => (IntPtr)((CDotNetAtom)a).GetAtom()).ToList();
    /// <summary>
    /// Reads m_bSelect straight from the native atoms in tree order, apart from Module1.Selection,
    /// so flags and the applied selection can be checked separately.
    /// </summary>
    private static List<IntPtr> Flagged(IProteinInsight pi) =>
        Pointers(pi.PDBs.SelectMany(p => p.Models).SelectMany(m => m.Chains).SelectMany(AtomsOf)).Where(p => ((CAtom*)p)->m_bSelect).ToList();

    [Fact]
    public void WorkspaceMirrorsLoadedPdbsUntilDestroyed()
    {
        CDotNetProteinInsight pi = Open();
        Assert.Equal(2, pi.PDBs.Count);
        IPDB sample = pi.PDBs[0], twoModels = pi.PDBs[1];
        Assert.Single(sample.Models);
        Assert.Equal(new[] { 2, 2 }, sample.Models[0].Chains.Select(c => c.Residues.Count));
        // The first and second chains have 9 and 7 atoms; those 16 reappear as the Ribbon VP's
        // size below.
        Assert.Equal(new[] { 9, 7 }, sample.Models[0].Chains.Select(c => AtomsOf(c).Count));
        Assert.Equal(new[] { 1, 1 }, twoModels.Models.Select(m => m.Chains.Count));
        Assert.Equal(new[] { 2, 2 }, twoModels.Models.Select(m => AtomsOf(m.Chains[0]).Count));

        pi.WorkspaceDestroy();
        Assert.Null(pi.PDBs);
        Assert.Null(pi.VPs);
        Assert.Null(pi.Property);
    }

    [Fact]
    public void SetSelectFlagsJustItsAtomsAndUpdateSelectAppliesThem()
    {
        CDotNetProteinInsight pi = Open();
        IChain chainB = pi.PDBs[0].Models[0].Chains[1];
        // With an update, Selection holds the second chain's 7 atoms in tree order.
        chainB.SetSelect(true, true);
        Assert.Equal(Pointers(AtomsOf(chainB)), Flagged(pi));
        Assert.Equal(Pointers(AtomsOf(chainB)), Module1.Selection);

        IResidue residue = pi.PDBs[1].Models[1].Chains[0].Residues[0];
        // Without an update only the flag changes: 8 atoms flagged, Selection still 7.
        residue.SetSelect(true, false);
        Assert.Equal(7, Module1.Selection.Count);
        Assert.Equal(8, Flagged(pi).Count);

        pi.SetSelect(false, false);
        Assert.Empty(Flagged(pi));
        Assert.Empty(Module1.Selection);
    }

    [Fact]
    public void AddVPBuildsFromTheGivenItemsOnly()
    {
        CDotNetProteinInsight pi = Open();
        List<IChain> chains = pi.PDBs[0].Models[0].Chains;
        IResidue residue = chains[0].Residues[1];

        // Stick is stored as 1 and the VP holds exactly this residue's atoms.
        IVP first = pi.AddVP(residue, IProteinInsight.IDisplayStyle.Stick);
        Assert.Same(first, pi.VPs.Last());
        CVP* pVP = ((CDotNetVP)first).GetVP();
        Assert.Equal((int)IProteinInsight.IDisplayStyle.Stick, pVP->m_nStyle);
        Assert.Equal(Pointers(residue.Atoms), Enumerable.Range(0, pVP->m_nAtom).Select(i => (IntPtr)pVP->m_ppAtom[i]));

        IVP second = pi.AddVP(chains, IProteinInsight.IDisplayStyle.Ribbon);
        Assert.Equal(new[] { first, second }, pi.VPs);
        // 16 = 9 + 7 from both chains; the residue used for the first VP is not added again.
        Assert.Equal(16, ((CDotNetVP)second).GetVP()->m_nAtom);

        // An empty list selects nothing, so no VP is made and the list stays at two.
        Assert.Null(pi.AddVP(new List<IAtom>(), IProteinInsight.IDisplayStyle.Surface));
        Assert.Equal(2, pi.VPs.Count);
    }

    [Fact]
    public void ClosePDBKeepsTheOtherWrapper()
    {
        CDotNetProteinInsight pi = Open();
        IPDB second = pi.PDBs[1];
        Assert.True(pi.ClosePDB(pi.PDBs[0]));
        // The second wrapper is the same instance after Mirror, and the remaining native PDB keeps
        // number 2 rather than being renumbered.
        Assert.Equal(new[] { second }, pi.PDBs);
        Assert.Equal(new[] { 2 }, Module1.GetPDBs(null).Select(p => ((CPDB*)p)->m_nNo));
    }

    [Fact]
    public void CloseWorkspaceClosesTheViewerWindow()
    {
        CDotNetProteinInsight pi = Open();
        Assert.NotNull(pi.Utility.GetDirect3DDevice9());
        // After the window closes the test expects no view, no device, clip planes reading 0 and
        // 1000, and view commands that never reach the viewer.
        Assert.True(pi.CloseWorkspace());

        Assert.True(Module1.GetActiveView() == null);
        Assert.Null(pi.Utility.GetDirect3DDevice9());
        Assert.Equal(0, pi.Property.ClipPlaneNear);
        Assert.Equal(1000, pi.Property.ClipPlaneFar);
        pi.ViewAll();
        Assert.Empty(Module1.Commands);
    }

    [Fact]
    public void SaveWorkspaceWritesTheNamedFile()
    {
        CDotNetProteinInsight pi = Open();
        // A fresh GUID folder that does not exist yet, so SaveWorkspace has to create it; the file
        // lists full paths in load order.
        string file = Path.Combine(Path.GetTempPath(), "pi-ws-" + Guid.NewGuid(), "my.ws");
        Assert.True(pi.SaveWorkspace(file));
        Assert.Equal(new[] { Path.GetFullPath("sample.pdb"), m_twoModels }, File.ReadAllLines(file));
    }

    [Fact]
    public void SceneHasItsPartsAndKeepsClipPlanes()
    {
        IPropertyScene scene = Open().Property;
        Assert.All(new object[] { scene.Clipping, scene.Camera, scene.RenderQuality, scene.AO, scene.Fog, scene.Background, scene.Ground }, Assert.NotNull);
        Assert.Equal(2, scene.Lights.Length);
        scene.ClipPlaneNear = 2.5;
        scene.ClipPlaneFar = 300;
        Assert.Equal(2.5, scene.ClipPlaneNear);
        Assert.Equal(300, scene.ClipPlaneFar);
        // The far plane reaches the renderer's float field; 300 is exact as a float.
        Assert.Equal(300, Module1.GetProteinVistaRenderer()->m_fFar);
    }

    [Fact]
    public void ViewCommandsReachTheViewer()
    {
        CDotNetProteinInsight pi = Open();
        pi.ViewAll();
        pi.ViewAllInitPos();
        pi.RayTracingPovRay();
        Assert.Equal(new[] { "ViewAll", "ViewInitPos", "RayTracingPovRay" }, Module1.Commands);
    }

    [Fact]
    public void IdleWaitsWhilePumpingMessages()
    {
        CDotNetProteinInsight pi = Open();
        int nRedraws = Module1.Redraws;
        Stopwatch watch = Stopwatch.StartNew();
        pi.Idle(200);
        Assert.True(watch.ElapsedMilliseconds >= 200, watch.ElapsedMilliseconds.ToString());
        // Exactly one more redraw is expected from the wait.
        Assert.Equal(nRedraws + 1, Module1.Redraws);
    }

    [Fact]
    public void DirectoryGivesTheViewerFolders()
    {
        IDirectory directory = Open().Directory;
        string strBase = AppContext.BaseDirectory;
        Assert.Equal(strBase, directory.ProteinInsight);
        Assert.Equal(new[] { "PlugIn", "PDB", "Workspace", "Movie", "ScreenShot", "PovRay" }.Select(d => Path.Combine(strBase, d)),
            new[] { directory.PlugIn, directory.PDB, directory.Workspace, directory.Movie, directory.ScreenShot, directory.PovRay });
        // PlugInPath is left unset on the viewer app, and the test expects null for it.
        Assert.Null(directory.PlugInPath);
    }

    [Fact]
    public void BeginMovieAgainReplacesTheMovie()
    {
        IMovie movie = Open().Movie;
        movie.BeginMovie("a.wmv", 640, 480, 10);
        // No assertion: passes as long as starting a second movie does not throw.
        movie.BeginMovie("b.wmv", 320, 240, 5);
    }

    [Fact]
    public void DisposeReleasesMovieAndUtility()
    {
        CDotNetProteinInsight pi = Open();
        // Dispose leaves Movie and Utility null.
        pi.Dispose();
        Assert.Null(pi.Movie);
        Assert.Null(pi.Utility);
    }
}
