/*
 * Contract for a UI control that initializes, refreshes its data, goes back and reports its title.
 */
namespace Zallevan.BaseCores.Interfaces
{
    public interface IRefreshUIContrl
    {
        void RefreshDataUI();
        OperateUI GetBaseUI();
        bool GetNeedRefreshUI();
        void InitControl();
        void Back();
        string GetCurrentUITitle();

    }
}
