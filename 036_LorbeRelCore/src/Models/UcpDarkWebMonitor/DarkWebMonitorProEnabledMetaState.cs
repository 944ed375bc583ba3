/*
 * Holds a monitored count and a leaks count for each of five kinds of data (email, phone number,
 * credit card, national id and bank account), set once by the constructor and read-only after
 * that. ToString renders them as one text in a fixed order.
 */
namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public class DarkWebMonitorProEnabledMetaState
{
    public int EmailMonitored { get; }
    public int EmailLeaks { get; }
    public int PhoneMonitored { get; }
    public int PhoneLeaks { get; }
    public int CreditCardMonitored { get; }
    public int CreditCardLeaks { get; }
    public int NationalIdMonitored { get; }
    public int NationalIdLeaks { get; }
    public int BankAccountMonitored { get; }
    public int BankAccountLeaks { get; }

    public DarkWebMonitorProEnabledMetaState(
        int emailMonitored,
        int emailLeaks,
        int phoneMonitored,
        int phoneLeaks,
        int creditCardMonitored,
        int creditCardLeaks,
        int nationalIdMonitored,
        int nationalIdLeaks,
        int bankAccountMonitored,
        int bankAccountLeaks
    )
    {
        EmailMonitored = emailMonitored;
        EmailLeaks = emailLeaks;
        PhoneMonitored = phoneMonitored;
        PhoneLeaks = phoneLeaks;
        CreditCardMonitored = creditCardMonitored;
        CreditCardLeaks = creditCardLeaks;
        NationalIdMonitored = nationalIdMonitored;
        NationalIdLeaks = nationalIdLeaks;
        BankAccountMonitored = bankAccountMonitored;
        BankAccountLeaks = bankAccountLeaks;
    }

    public override string ToString()
    {
        // Doubled braces become the outer braces. Each kind gives its named count and then a
        // "leaks" count, and the groups are joined by semicolons, so zero counts start as
        // {"email":0,"leaks":0;"phone_number":0,...
        return $"{{\"email\":{EmailMonitored},\"leaks\":{EmailLeaks};"
            + $"\"phone_number\":{PhoneMonitored},\"leaks\":{PhoneLeaks};"
            + $"\"credit_card\":{CreditCardMonitored},\"leaks\":{CreditCardLeaks};"
            + $"\"national_id\":{NationalIdMonitored},\"leaks\":{NationalIdLeaks};"
            + $"\"bank_account\":{BankAccountMonitored},\"leaks\":{BankAccountLeaks}}}";
    }
}
