/*
 * Holds one shared instance of each of the three collection services, created when the class is
 * first used. All callers therefore work on the same objects.
 */
using Zallevan.Finance.BaseCores.Services;

namespace Zallevan.Finance.BaseCores
{
    /// <summary>
    /// 归集服务的全局实例
    /// </summary>
    public static class AutoFinanceGlobals
    {
        public static AutoFinanceHttpService AutoFinanceHttpService = new AutoFinanceHttpService();

        public static AutoFinanceService AutoFinanceService = new AutoFinanceService();

        public static AutoFinanceManagerService AutoFinanceManagerService = new AutoFinanceManagerService();
    }
}
