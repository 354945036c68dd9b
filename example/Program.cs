// ホスト(ビューア)側の起動: PDBファイルを開いたビューアのスタンドインでCDotNetProteinInsightを作り、
// ロードされた各PDBのモデル、チェーン、残基、原子の数を表示する
using System;
using System.Linq;
using ProteinInsightInterface;

// Opens the viewer with the command-line files before WorkspaceInit; the loop pairs PDBs[i] with
// args[i], so it relies on the PDB list keeping load order.
Module1.OpenViewer(args);
CDotNetProteinInsight proteinInsight = new CDotNetProteinInsight();
proteinInsight.WorkspaceInit();
for (int i = 0; i < proteinInsight.PDBs.Count; i++)
{
    var chains = proteinInsight.PDBs[i].Models.SelectMany(m => m.Chains).ToList();
    var residues = chains.SelectMany(c => c.Residues).ToList();
    Console.WriteLine($"{args[i]}: {proteinInsight.PDBs[i].Models.Count} models, {chains.Count} chains, "
        + $"{residues.Count} residues, {residues.Sum(r => r.Atoms.Count)} atoms");
}
// Disposed once the counts are printed; afterwards Movie and Utility are null.
proteinInsight.Dispose();
