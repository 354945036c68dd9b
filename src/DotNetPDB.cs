/*
 * Builds a tree of managed wrappers (PDB, model, chain, residue, atom) over one viewer PDB's
 * native atom array in a single pass. Each atom is grouped by model number, chain ID and residue
 * number, in the order these first appear. Child finds or creates a node by key, so the
 * constructor chains four Child calls per atom. SetSelect walks the subtree down to the atoms,
 * which write the native select flag, and only the outermost call may ask the owning
 * CDotNetProteinInsight to UpdateSelect. Wrappers hold raw pointers, so they are usable only while
 * that native memory lives.
 */
using System;
using System.Collections.Generic;
using ProteinInsightInterface;

//PDB、モデル、チェーン、残基、原子の共通部分: 子の一覧と選択
[Serializable]
abstract class CDotNetSelectable
{
    private readonly CDotNetProteinInsight m_pProteinInsight;
    /// <summary>
    /// Unique only among siblings; a chain ID is its char widened to int, and an atom's key is its
    /// index in the PDB's atom array.
    /// </summary>
    private readonly int m_nKey;   //PDB番号、モデル番号、チェーンID、残基番号、原子の番号
    protected readonly List<CDotNetSelectable> m_listChild = new List<CDotNetSelectable>();

    protected CDotNetSelectable(CDotNetProteinInsight pProteinInsight, int nKey)
    {
        m_pProteinInsight = pProteinInsight;
        m_nKey = nKey;
    }
    //キーの子を返す。無ければ作って末尾に加える(ファイル順)
    internal CDotNetSelectable Child(int nKey, Func<CDotNetProteinInsight, int, CDotNetSelectable> create)
    {
        // Linear search by key, so building slows as siblings grow; a key seen again returns the
        // first node, so residue numbers 1, 2, 1 in one chain give two residues, the first holding
        // two atoms.
        CDotNetSelectable child = m_listChild.Find(c => c.m_nKey == nKey);
        if (child == null)
        {
            child = create(m_pProteinInsight, nKey);
            m_listChild.Add(child);
        }
        return child;
    }
    //配下の原子の選択フラグを設定し、bNeedUpdateなら選択を反映する
    public virtual void SetSelect(bool select, bool bNeedUpdate)
    {
        // Children get false so the viewer update runs once, here at the top, after every atom
        // below has been flagged.
        foreach (CDotNetSelectable child in m_listChild)
            child.SetSelect(select, false);
        if (bNeedUpdate)
            m_pProteinInsight.UpdateSelect();
    }
}

//ビューアにロードされている１つのPDB
[Serializable]
unsafe class CDotNetPDB : CDotNetSelectable, IPDB
{
    private readonly CPDB* m_pPDB;

    public CDotNetPDB(CDotNetProteinInsight pProteinInsight, CPDB* pPDB) : base(pProteinInsight, pPDB->m_nNo)
    {
        m_pPDB = pPDB;
        //原子をモデル番号、チェーンID、残基番号でまとめる
        for (int i = 0; i < pPDB->m_nAtom; i++)
        {
            CAtom* pAtom = pPDB->m_pAtom + i;
            // Each Child returns the existing or new node one level down; the tests' two-model
            // file yields two models, each with chain C holding residues 1 and 2 of one atom each.
            Child(pAtom->m_nModel, (p, n) => new CDotNetModel(p, n))
                .Child(pAtom->m_chainID, (p, n) => new CDotNetChain(p, n))
                .Child(pAtom->m_nResidue, (p, n) => new CDotNetResidue(p, n))
                .Child(i, (p, n) => new CDotNetAtom(p, n, pAtom));
        }
    }
    public virtual CPDB* GetPDB() { return m_pPDB; }
    /// <summary>
    /// ConvertAll builds a new list on every get, so changing it leaves the tree alone; the cast
    /// holds because this level only ever creates CDotNetModel children.
    /// </summary>
    public virtual List<IModel> Models { get { return m_listChild.ConvertAll(c => (IModel)c); } }
}

[Serializable]
class CDotNetModel : CDotNetSelectable, IModel
{
    public CDotNetModel(CDotNetProteinInsight pProteinInsight, int nModel) : base(pProteinInsight, nModel) {}
    public virtual List<IChain> Chains { get { return m_listChild.ConvertAll(c => (IChain)c); } }
}

[Serializable]
class CDotNetChain : CDotNetSelectable, IChain
{
    public CDotNetChain(CDotNetProteinInsight pProteinInsight, int chainID) : base(pProteinInsight, chainID) {}
    public virtual List<IResidue> Residues { get { return m_listChild.ConvertAll(c => (IResidue)c); } }
}

[Serializable]
class CDotNetResidue : CDotNetSelectable, IResidue
{
    public CDotNetResidue(CDotNetProteinInsight pProteinInsight, int nResidue) : base(pProteinInsight, nResidue) {}
    public virtual List<IAtom> Atoms { get { return m_listChild.ConvertAll(c => (IAtom)c); } }
}

//ビューアのデータの１つの原子
[Serializable]
unsafe class CDotNetAtom : CDotNetSelectable, IAtom
{
    private readonly CAtom* m_pAtom;

    public CDotNetAtom(CDotNetProteinInsight pProteinInsight, int nAtom, CAtom* pAtom) : base(pProteinInsight, nAtom) { m_pAtom = pAtom; }
    public virtual CAtom* GetAtom() { return m_pAtom; }
    public override void SetSelect(bool select, bool bNeedUpdate)
    {
        // The native flag is set first; the base call then walks the empty child list and updates
        // only if asked.
        m_pAtom->m_bSelect = select;
        base.SetSelect(select, bNeedUpdate);
    }
}

//ビューアの１つのVP
[Serializable]
unsafe class CDotNetVP : IVP
{
    private readonly CVP* m_pVP;

    /// <summary>
    /// The pointer is the wrapper's identity: Mirror and AddVP match VPs by it.
    /// </summary>
    public CDotNetVP(CVP* pVP) { m_pVP = pVP; }
    public virtual CVP* GetVP() { return m_pVP; }
}
