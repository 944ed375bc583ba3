/*
 * Pairs a dashboard view's element with its DashboardZoneProperties, adding nothing beyond the
 * base ViewDecorator.
 */
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

public class DashboardZoneViewDecorator(FrameworkElement content, DashboardZoneProperties properties)
    : ViewDecorator<DashboardZoneProperties>(content, properties);
