using UnityEngine;

namespace Client.UI.UICommon
{
    // Handlers return true when they took care of the event.
    public delegate bool ClickEventHandler(IXUIObject uiObject);
    public delegate bool PressEventHandler(IXUIObject uiObject);
    public delegate bool DragEventHandler(IXUIObject uiObject, Vector2 delta);
    public delegate bool CheckEventHandler(IXUICheckBox uiCheckBox);
    public delegate bool ListSelectEventHandler(IXUIListItem uiListItem);

    /// <summary>
    /// What every widget offers: its object, visibility, enable state and the touch handlers.
    /// </summary>
    public interface IXUIObject
    {
        Transform CachedTransform { get; }
        GameObject CachedGameObject { get; }

        void SetVisible(bool bVisible);
        bool IsVisible();
        // A disabled widget ignores clicks, presses and drags.
        void SetEnable(bool bEnable);

        void RegisterClickEventHandler(ClickEventHandler handler);
        void RegisterPressDownEventHandler(PressEventHandler handler);
        void RegisterPressUpEventHandler(PressEventHandler handler);
        void RegisterDragEventHandler(DragEventHandler handler);
    }

    public interface IXUIButton : IXUIObject
    {
    }

    public interface IXUIGroup : IXUIObject
    {
    }

    public interface IXUILabel : IXUIObject
    {
        Color Color { get; set; }
        void SetText(string strText);
        string GetText();
    }

    public interface IXUISprite : IXUIObject
    {
        Color Color { get; set; }
        float Alpha { get; set; }
        // The sprite's size in UI units.
        Rect outer { get; }
        void SetSprite(string strSpriteName);
    }

    public interface IXUIInput : IXUIObject
    {
        void SetText(string strText);
        string GetText();
    }

    public interface IXUICheckBox : IXUIObject
    {
        bool bChecked { get; set; }
        void RegisterOnCheckEventHandler(CheckEventHandler handler);
    }

    public interface IXUIProgress : IXUIObject
    {
        // 0 to 1
        float value { get; set; }
    }

    public interface IXUIPicture : IXUIObject
    {
        Texture MainTexture { get; }
        Rect uvRect { get; set; }
        // Loads the texture from Resources.
        void SetTexture(string strPath);
    }

    public interface IXUIListItem : IXUIObject
    {
        uint id { get; set; }
        int Index { get; }
        void SetText(string strChildPath, string strText);
        void SetSprite(string strChildPath, string strSpriteName);
        void SetVisible(string strChildPath, bool bVisible);
        IXUIObject GetUIObject(string strChildPath);
    }

    public interface IXUIList : IXUIObject
    {
        int Count { get; }
        IXUIListItem GetItemByIndex(int nIndex);
        IXUIListItem GetItemById(uint unId);
        IXUIListItem AddListItem();
        void SetSelectedIndex(int nIndex);
        void SetSelectedItemById(uint unId);
        int GetSelectedIndex();
        IXUIListItem GetSelectedItem();
        void RegisterListSelectEventHandler(ListSelectEventHandler handler);
    }

    /// <summary>
    /// The tool on the UI root; it knows the camera that draws the UI.
    /// </summary>
    public interface IXUITool
    {
        Camera GetUICamera();
    }

    /// <summary>
    /// The pointer of the current touch, in screen pixels.
    /// </summary>
    public interface IMouseOrTouch
    {
        Vector2 Pos { get; }
        // Pointer now minus pointer at the press that started the touch.
        Vector2 TotalDelta { get; }
    }
}
