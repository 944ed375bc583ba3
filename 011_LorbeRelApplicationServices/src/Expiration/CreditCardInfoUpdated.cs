/*
 * Declares an in-process event carrying why card info changed and an optional action URL.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using LorbeRel.Core.Messages.Expiration;

namespace LorbeRel.Application.Services.Expiration;

public sealed record CreditCardInfoUpdated(CreditCardInfoType Reason, string ActionUrl = "") : IBaseEvent;
