using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Veldevel.Common
{
    /// <summary>
    /// 한 줄 주소를 번지(건물번호·지번)까지의 주소와 상세주소(동·호수 등 나머지)로 나눈다. 배달 요청(ExternOrderListPage)이
    /// 앞의 둘을 도로명주소·지번주소로 보내므로 둘 다 번지까지의 주소이고, 번지가 없으면 둘째가 비어 요청이 거절된다.
    /// </summary>
    public class AddressSplitter
    {
        // 번지: 123, 123-4, 123번지, 산12-3
        private static readonly Regex NumberPattern = new Regex(@"^(산\s?)?\d+(-\d+)?(번지)?$");

        public (string, string, string) SplitAddress(string address)
        {
            List<string> words = new List<string>(Regex.Split((address ?? "").Replace(",", ", ").Trim(), @"\s+"));

            // 첫 낱말(시·도)은 번지가 될 수 없다
            for (int i = 1; i < words.Count; i++)
            {
                string word = words[i].TrimEnd(',');
                int used = 1;
                if (word == "산" && i + 1 < words.Count)
                {
                    word = "산" + words[i + 1].TrimEnd(',');
                    used = 2;
                }

                if (NumberPattern.IsMatch(word))
                {
                    string addr = string.Join(" ", words.GetRange(0, i)).TrimEnd(',', ' ') + " " + word;
                    string detail = string.Join(" ", words.GetRange(i + used, words.Count - i - used)).Trim(',', ' ');
                    return (addr, addr, detail);
                }
            }

            return ((address ?? "").Trim(), "", "");
        }
    }
}
