/*
 * Decides whether a new EvriLix status improves on an old one, treating a null old status as
 * having both flags false.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;

namespace LorbeRel.Application.Services.UserProducts.EvriLix;

public static class EvriLixStatusExtensions
{
    public static bool IsUpgradedBy(this EvriLixProductStatus? oldProduct, EvriLixProductStatus? newProduct)
    {
        if (newProduct is null)
        {
            return false;
        }

        // Once both flags are set, there is nothing left to improve. For example, an old status
        // with the password unset and used-once set, against a new status with the password set
        // and used-once unset, returns true because the password flag moved from false to true.
        if (oldProduct is not null && oldProduct.IsMasterPasswordSet && oldProduct.IsUsedOnce)
        {
            return false;
        }

        return IsMasterPasswordSetUpgraded(oldProduct?.IsMasterPasswordSet ?? false, newProduct.IsMasterPasswordSet)
            || IsUsedOnceUpgraded(oldProduct?.IsUsedOnce ?? false, newProduct.IsUsedOnce);
    }

    private static bool IsMasterPasswordSetUpgraded(bool oldIsMasterPasswordSet, bool newIsMasterPasswordSet)
    {
        return oldIsMasterPasswordSet == false && newIsMasterPasswordSet == true;
    }

    private static bool IsUsedOnceUpgraded(bool oldIsUsedOnce, bool newIsUsedOnce)
    {
        return oldIsUsedOnce == false && newIsUsedOnce == true;
    }

}
