/*
 * Contract for listing pending products and removing one after it has been handled.
 */
using System.Collections.Generic;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Interfaces.Internals
{
    internal interface IProductsToInstallManager
    {
        IEnumerable<ProductToInstall> GetAll();

        void Delete(ProductToInstall product);
    }
}
