/*
 * Event carrying freshly fetched product statuses from the checker to its handlers.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.Services.UserProducts;

public record UserProductsUpdated(UserProductStatus UserProductStatus) : IBaseEvent;
