/*
 * Plain data for one arena battle: the attacker's and defender's profiles, each with a hero list
 * keyed by int, plus the result and flag fields. Both times start at DateTime.MinValue, and the
 * two user records and their hero lists exist from construction rather than starting null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

///<sammary>
///アリーナリザルト情報
///</sammary>
public class ArenaRecordInfo
{
    public class HeroInfo
    {
        public int id;
        public int level;
        public int star;
        public int atkPoint;
    }

    public class UserInfo
    {
        public int uniqueId;
        public int rank;
        public int level;
        public int maxHp;
        public int hp;
        public string nickname;
        public string photoUrl;

        public ListEx<int, HeroInfo> heroList = new ListEx<int, HeroInfo>();
    }

    public int uniqueId;
    public int win;
    public int battleFlag;
    public int viewFlag;
    public System.DateTime startTime = DateTime.MinValue;
    public System.DateTime endTime = DateTime.MinValue;
    public UserInfo attacker = new UserInfo();
    public UserInfo defender = new UserInfo();
}
