/*
 * Holds one bug-report question with its tooltip and automation id; Question and ToolTip are fixed
 * at construction.
 */
namespace LorbeRel.Application.ViewModels.BugReport.BugDetails;

public class TopicSpecificQuestion
{
    public TopicSpecificQuestion(string question, string toolTip, string automationId)
    {
        Question = question;
        // Answer starts as an empty string rather than null, and callers fill it in through its
        // setter.
        Answer = string.Empty;
        ToolTip = toolTip;
        AutomationId = automationId;
    }

    public string Question { get; }
    public string Answer { get; set; }
    public string ToolTip { get; }
    public string AutomationId { get; set; }
}
