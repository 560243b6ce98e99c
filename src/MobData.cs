/*
 * Bundles an enemy's model, game object, hit box, battle data and ragdoll tools. It also caches
 * the Renderer on the ragdoll's BodyMain to report whether the enemy is being rendered. The
 * renderer is looked up once in the constructor, so a later change to BodyMain's components is not
 * seen.
 */
using UnityEngine;

public class MobData
{
    public IEnemyModel enemyModel;
    public GameObject playerGO;
    public HitBoxData hitBox;
    public PlayersDataBattle battleData;
    public RagDollTools ragDollTool;

    private Renderer _mainRenderer;

    public MobData(IEnemyModel enemyModel, GameObject playerGO, HitBoxData hitBoxData, PlayersDataBattle battleData, RagDollTools ragDollTool)
    {
        this.enemyModel = enemyModel;
        this.playerGO = playerGO;
        this.hitBox = hitBoxData;
        this.battleData = battleData;
        this.ragDollTool = ragDollTool;

        // ragDollTool must not be null here, or reading BodyMain throws before the renderer check
        // runs.
        _mainRenderer = ragDollTool.BodyMain.GetComponent<Renderer>();
        // A missing renderer is only logged and does not stop construction; isVisible then always
        // returns false.
        if (_mainRenderer == null)
        {
            Debug.LogErrorFormat("MobData. Error: no Renderer component for BodyMain transform.");
        }
    }

    public bool isVisible
    {
        get
        {
            // Unity reports isVisible as true when any camera renders the object.
            return _mainRenderer != null && _mainRenderer.isVisible;
        }
    }
}
