/*
 * Holds one message-box entry as a read-only record and adapts it to IListItem so list code can
 * show it. Reward name and denomination come from a RewardItem that is built from reward_type and
 * reward_code on first use and then cached. Message entries (box_type 2) show the shared
 * OtherItem.Message icon instead of that reward item.
 */
using System;

public class MessageBoxItem : IListItem {

    /// <summary>
    /// Values match the raw box_type ints, but the class stores and compares the int, so Message is
    /// the literal 2 tested in IconSource.
    /// </summary>
    public enum BoxTypeEnum {
        Present = 1,
        Message = 2,
    }

    public MessageBoxItem(
        int id, int user_id, int box_type,
        string reward_code, int reward_type, int reward_category, int reward_num,
        string title, string body, string received_at, string created_at)
    {
        this.id = id;
        this.user_id = user_id;
        this.box_type = box_type;
        this.reward_code = reward_code;
        this.reward_type = reward_type;
        this.reward_category = reward_category;
        this.reward_num = reward_num;
        this.title = title;
        this.body = body;
        this.received_at = received_at;
        this.created_at = created_at;
    }
    
    public int Id { get { return id; } }
    public int UserId { get { return user_id; } }
    public int BoxType { get { return box_type; } }
    public string RewardCode { get { return reward_code; } }
    public int RewardType { get { return reward_type; } }
    public int RewardCategory { get { return reward_category; } }
    public int RewardNum { get { return reward_num; } }
    public string Title { get { return title; } }
    public string Body { get { return body; } }
    public string CreatedAt { get { return created_at; } }
    public string ReceivedAt { get { return received_at; } }
    /// <summary>
    /// An entry counts as received when received_at is any non-empty string; null or "" means not
    /// yet received, and the timestamp text is never parsed.
    /// </summary>
    public bool IsReceived { get { return !String.IsNullOrEmpty(received_at); } }

    /// <summary>
    /// Both go through the lazy RewardItem property, so reading either one builds the reward item,
    /// even for a plain message.
    /// </summary>
    public string RewardName { get { return RewardItem.Name; } }
    public string Denomination { get { return RewardItem.Denomination; } }

    private int id;
    private int user_id;
    private int box_type;
    private string reward_code;
    private int reward_type;
    private int reward_category;
    private int reward_num;
    private string title;
    private string body;
    private string received_at;
    private string created_at;

    public override string ToString() {
        return string.Format("[MessageBoxItem: id={0}, user_id={1}, box_type={2}, reward_code={3}, reward_type={4}, reward_category={5}, reward_num={6}, title={7}, body={8}, received_at={9}, created_at={10}]", id, user_id, box_type, reward_code, reward_type, reward_category, reward_num, title, body, received_at, created_at);
    }

    /// <summary>
    /// Stays null until RewardItem is first read; if CreateRewardItem returns null, the null check
    /// makes the next read try again.
    /// </summary>
    private Reward.RewardItem m_rewardItem = null;
    private Reward.RewardItem RewardItem {
        get {
            if (m_rewardItem == null) {
                m_rewardItem = Reward.CreateRewardItem(reward_type, reward_code);
            }
            return m_rewardItem;
        }
    }

    /* IListItem */

    public IIconSource IconSource {
        get {
            // Only box_type 2 uses the message icon; 1 and any other value fall through to the
            // reward item.
            if (box_type == 2) {
                return OtherItem.Message;
            }
            return RewardItem;
        }

    }

    public string Name {
        get {
            return Title;
        }
    }

    public string Description {
        get {
            return Body;
        }
    }

    public bool CanSubmit {
        get {
            return true;
        }
    }

    /// <summary>
    /// Count shows the reward quantity. Price is fixed at 0 and CanSubmit is always true for every
    /// entry.
    /// </summary>
    public int Count {
        get {
            return RewardNum;
        }
    }

    public int Price {
        get {
            return 0;
        }
    }
}
