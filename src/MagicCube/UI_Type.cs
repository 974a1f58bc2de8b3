/*
 * Lists seventeen UI panel kinds, numbered 0 (GameUI) through 16 (ShopUI) in declaration order.
 */
namespace MagicCube
{
    public enum UI_Type
    {
        GameUI,
        LevelUI,
        CtrSelectUI,
        CubeUI,
        GachaUI,
        GameOverUI,
        InfoUI,
        MessageUI,
        AssetUI,
        SetupUI,
        TaskUI,
        UpdateTaskUI,
        GiftUI,
        PauseUI,
        ReliveUI,
        LuckUI,
        ShopUI
    }
}
