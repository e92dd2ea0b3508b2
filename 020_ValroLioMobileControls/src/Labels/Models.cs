/*
 * Plain pairs of text and kind for a status badge or an alert label; unlike the list-row models,
 * they raise no change notifications.
 */
using ValroLio.Mobile.Controls.Labels.Enums;

namespace ValroLio.Mobile.Controls.Labels.Models;

public class StatusBadgeModel
{
    public string StatusText { get; set; }
    public StatusBadgeType StatusBadgeType { get; set; }
}

public class AlertLabelModel
{
    public string AlertText { get; set; }
    public AlertType AlertType { get; set; }
}
