/*
 * Holds one count per booster kind in a 13-slot array indexed by the enum value, and joins them
 * into a comma string padded to 16 fields.
 */
using System.Linq;

public class CramBoosterString
{
        public int[] Booster;

        public CramBoosterString()
        {
                Booster = new int[13];
        }

        public void SetBoosterNum(Def.BOOSTER_KIND kind, int num)
        {
                Booster[(int)kind] = num;
        }

        public string GetCramString()
        {
                var _list = Booster.Select((x) => x.ToString()).ToArray();
                var _list2 = string.Join(",", _list.ToArray());

                // ブースターが増えてもcramが壊れないようにしておく
                for(var i = _list.Length;i<16;i++)
                {
                        _list2 += ",";
                }
                return _list2;
        }
}
