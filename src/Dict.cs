/*
 * Builds the static card data: two fixed layouts of board positions and a table of 81 CardInfo
 * entries, each pairing a sprite from the array given to the constructor with four attributes of
 * three values each. The constructor fills the position arrays, copies the first nMaxCount
 * sprites, and only then builds the table, because SetCardInfo reads arrCardSprite by index.
 * CardInfo is the nested record that Card holds, with its attributes kept in a four-byte array.
 */
using UnityEngine;

public class Dict
{
    /// <summary>
    /// Slot positions looked up by board index; CardPos has 12 entries and CardPosEasy has 9.
    /// </summary>
    public Vector3[] CardPos;
    public Vector3[] CardPosEasy;

    /// <summary>
    /// Private copy of the caller's sprites, indexed by card number.
    /// </summary>
    Sprite[] arrCardSprite;

    public CardInfo[] arrAllCardInfo;

    /// <summary>
    /// 81 is 3 to the fourth power, one entry for each combination of four attributes with three
    /// values; it sizes both the sprite copy and the card table.
    /// </summary>
    public int nMaxCount = 81;

    /// <summary>
    /// The sprite array passed in must hold at least nMaxCount entries in card order, since element
    /// i becomes the sprite of card i; a shorter array throws IndexOutOfRangeException in the copy
    /// loop.
    /// </summary>
    public Dict(Sprite[] CardSprite)
    {
        SetCardPos();
        SetCardPosEasy();

        arrCardSprite = new Sprite[nMaxCount];
        if (arrCardSprite.Length >= nMaxCount)
        {
            for (int i = 0; i < nMaxCount; i++ )
            {
                arrCardSprite[i] = CardSprite[i];
            }
        }

        SetCardInfo();
    }


    /// <summary>
    /// Twelve board slots in a grid of four columns by three rows, filled row by row from the top:
    /// columns 1.45 units apart and centred on x = 0, rows 2.0 units apart at y 2.8, 0.8 and -1.2.
    /// </summary>
    void SetCardPos()
    {
        CardPos = new Vector3[12];

        CardPos[0] = new Vector3(-2.175f, 2.8f, 0);
        CardPos[1] = new Vector3(-0.725f, 2.8f, 0);
        CardPos[2] = new Vector3(+0.725f, 2.8f, 0);
        CardPos[3] = new Vector3(+2.175f, 2.8f, 0);
        CardPos[4] = new Vector3(-2.175f, 0.8f, 0);
        CardPos[5] = new Vector3(-0.725f, 0.8f, 0);
        CardPos[6] = new Vector3(+0.725f, 0.8f, 0);
        CardPos[7] = new Vector3(+2.175f, 0.8f, 0);
        CardPos[8] = new Vector3(-2.175f, -1.2f, 0);
        CardPos[9] = new Vector3(-0.725f, -1.2f, 0);

        CardPos[10] = new Vector3(+0.725f, -1.2f, 0);
        CardPos[11] = new Vector3(+2.175f, -1.2f, 0);
    }

    /// <summary>
    /// Nine slots in a three by three grid on the same three row heights as CardPos, with columns
    /// 1.5 units apart at x -1.5, 0 and 1.5.
    /// </summary>
    void SetCardPosEasy()
    {
        CardPosEasy = new Vector3[9];

        CardPosEasy[0] = new Vector3(-1.5f, 2.8f, 0);
        CardPosEasy[1] = new Vector3(0f, 2.8f, 0);
        CardPosEasy[2] = new Vector3(+1.5f, 2.8f, 0);
        CardPosEasy[3] = new Vector3(-1.5f, 0.8f, 0);
        CardPosEasy[4] = new Vector3(0f, 0.8f, 0);

        CardPosEasy[5] = new Vector3(+1.5f, 0.8f, 0);
        CardPosEasy[6] = new Vector3(-1.5f, -1.2f, 0);
        CardPosEasy[7] = new Vector3(0f, -1.2f, 0);
        CardPosEasy[8] = new Vector3(+1.5f, -1.2f, 0);
    }

    /// <summary>
    /// Each index encodes its attributes in base 3: the first attribute argument counts in 27s,
    /// then 9s, 3s and 1s, so every combination appears exactly once. For example, index 41 = 27·1
    /// + 9·1 + 3·1 + 2 gives (1, 1, 1, 2), and index 80 gives (2, 2, 2, 2). A card's number
    /// therefore equals its index in arrAllCardInfo and in the sprite array.
    /// </summary>
    void SetCardInfo()
    {
        arrAllCardInfo = new CardInfo[nMaxCount];
        arrAllCardInfo[0] = new CardInfo(0, 0, 0, 0, 0, arrCardSprite[0]);
        arrAllCardInfo[1] = new CardInfo(1, 0, 0, 0, 1, arrCardSprite[1]);
        arrAllCardInfo[2] = new CardInfo(2, 0, 0, 0, 2, arrCardSprite[2]);
        arrAllCardInfo[3] = new CardInfo(3, 0, 0, 1, 0, arrCardSprite[3]);
        arrAllCardInfo[4] = new CardInfo(4, 0, 0, 1, 1, arrCardSprite[4]);
        arrAllCardInfo[5] = new CardInfo(5, 0, 0, 1, 2, arrCardSprite[5]);
        arrAllCardInfo[6] = new CardInfo(6, 0, 0, 2, 0, arrCardSprite[6]);
        arrAllCardInfo[7] = new CardInfo(7, 0, 0, 2, 1, arrCardSprite[7]);
        arrAllCardInfo[8] = new CardInfo(8, 0, 0, 2, 2, arrCardSprite[8]);

        arrAllCardInfo[9] = new CardInfo(9, 0, 1, 0, 0, arrCardSprite[9]);
        arrAllCardInfo[10] = new CardInfo(10, 0, 1, 0, 1, arrCardSprite[10]);
        arrAllCardInfo[11] = new CardInfo(11, 0, 1, 0, 2, arrCardSprite[11]);
        arrAllCardInfo[12] = new CardInfo(12, 0, 1, 1, 0, arrCardSprite[12]);
        arrAllCardInfo[13] = new CardInfo(13, 0, 1, 1, 1, arrCardSprite[13]);
        arrAllCardInfo[14] = new CardInfo(14, 0, 1, 1, 2, arrCardSprite[14]);
        arrAllCardInfo[15] = new CardInfo(15, 0, 1, 2, 0, arrCardSprite[15]);
        arrAllCardInfo[16] = new CardInfo(16, 0, 1, 2, 1, arrCardSprite[16]);
        arrAllCardInfo[17] = new CardInfo(17, 0, 1, 2, 2, arrCardSprite[17]);

        arrAllCardInfo[18] = new CardInfo(18, 0, 2, 0, 0, arrCardSprite[18]);
        arrAllCardInfo[19] = new CardInfo(19, 0, 2, 0, 1, arrCardSprite[19]);
        arrAllCardInfo[20] = new CardInfo(20, 0, 2, 0, 2, arrCardSprite[20]);
        arrAllCardInfo[21] = new CardInfo(21, 0, 2, 1, 0, arrCardSprite[21]);
        arrAllCardInfo[22] = new CardInfo(22, 0, 2, 1, 1, arrCardSprite[22]);
        arrAllCardInfo[23] = new CardInfo(23, 0, 2, 1, 2, arrCardSprite[23]);
        arrAllCardInfo[24] = new CardInfo(24, 0, 2, 2, 0, arrCardSprite[24]);
        arrAllCardInfo[25] = new CardInfo(25, 0, 2, 2, 1, arrCardSprite[25]);
        arrAllCardInfo[26] = new CardInfo(26, 0, 2, 2, 2, arrCardSprite[26]);

        arrAllCardInfo[27] = new CardInfo(27, 1, 0, 0, 0, arrCardSprite[27]);
        arrAllCardInfo[28] = new CardInfo(28, 1, 0, 0, 1, arrCardSprite[28]);
        arrAllCardInfo[29] = new CardInfo(29, 1, 0, 0, 2, arrCardSprite[29]);
        arrAllCardInfo[30] = new CardInfo(30, 1, 0, 1, 0, arrCardSprite[30]);
        arrAllCardInfo[31] = new CardInfo(31, 1, 0, 1, 1, arrCardSprite[31]);
        arrAllCardInfo[32] = new CardInfo(32, 1, 0, 1, 2, arrCardSprite[32]);
        arrAllCardInfo[33] = new CardInfo(33, 1, 0, 2, 0, arrCardSprite[33]);
        arrAllCardInfo[34] = new CardInfo(34, 1, 0, 2, 1, arrCardSprite[34]);
        arrAllCardInfo[35] = new CardInfo(35, 1, 0, 2, 2, arrCardSprite[35]);

        arrAllCardInfo[36] = new CardInfo(36, 1, 1, 0, 0, arrCardSprite[36]);
        arrAllCardInfo[37] = new CardInfo(37, 1, 1, 0, 1, arrCardSprite[37]);
        arrAllCardInfo[38] = new CardInfo(38, 1, 1, 0, 2, arrCardSprite[38]);
        arrAllCardInfo[39] = new CardInfo(39, 1, 1, 1, 0, arrCardSprite[39]);
        arrAllCardInfo[40] = new CardInfo(40, 1, 1, 1, 1, arrCardSprite[40]);
        arrAllCardInfo[41] = new CardInfo(41, 1, 1, 1, 2, arrCardSprite[41]);
        arrAllCardInfo[42] = new CardInfo(42, 1, 1, 2, 0, arrCardSprite[42]);
        arrAllCardInfo[43] = new CardInfo(43, 1, 1, 2, 1, arrCardSprite[43]);
        arrAllCardInfo[44] = new CardInfo(44, 1, 1, 2, 2, arrCardSprite[44]);

        arrAllCardInfo[45] = new CardInfo(45, 1, 2, 0, 0, arrCardSprite[45]);
        arrAllCardInfo[46] = new CardInfo(46, 1, 2, 0, 1, arrCardSprite[46]);
        arrAllCardInfo[47] = new CardInfo(47, 1, 2, 0, 2, arrCardSprite[47]);
        arrAllCardInfo[48] = new CardInfo(48, 1, 2, 1, 0, arrCardSprite[48]);
        arrAllCardInfo[49] = new CardInfo(49, 1, 2, 1, 1, arrCardSprite[49]);
        arrAllCardInfo[50] = new CardInfo(50, 1, 2, 1, 2, arrCardSprite[50]);
        arrAllCardInfo[51] = new CardInfo(51, 1, 2, 2, 0, arrCardSprite[51]);
        arrAllCardInfo[52] = new CardInfo(52, 1, 2, 2, 1, arrCardSprite[52]);
        arrAllCardInfo[53] = new CardInfo(53, 1, 2, 2, 2, arrCardSprite[53]);

        arrAllCardInfo[54] = new CardInfo(54, 2, 0, 0, 0, arrCardSprite[54]);
        arrAllCardInfo[55] = new CardInfo(55, 2, 0, 0, 1, arrCardSprite[55]);
        arrAllCardInfo[56] = new CardInfo(56, 2, 0, 0, 2, arrCardSprite[56]);
        arrAllCardInfo[57] = new CardInfo(57, 2, 0, 1, 0, arrCardSprite[57]);
        arrAllCardInfo[58] = new CardInfo(58, 2, 0, 1, 1, arrCardSprite[58]);
        arrAllCardInfo[59] = new CardInfo(59, 2, 0, 1, 2, arrCardSprite[59]);
        arrAllCardInfo[60] = new CardInfo(60, 2, 0, 2, 0, arrCardSprite[60]);
        arrAllCardInfo[61] = new CardInfo(61, 2, 0, 2, 1, arrCardSprite[61]);
        arrAllCardInfo[62] = new CardInfo(62, 2, 0, 2, 2, arrCardSprite[62]);

        arrAllCardInfo[63] = new CardInfo(63, 2, 1, 0, 0, arrCardSprite[63]);
        arrAllCardInfo[64] = new CardInfo(64, 2, 1, 0, 1, arrCardSprite[64]);
        arrAllCardInfo[65] = new CardInfo(65, 2, 1, 0, 2, arrCardSprite[65]);
        arrAllCardInfo[66] = new CardInfo(66, 2, 1, 1, 0, arrCardSprite[66]);
        arrAllCardInfo[67] = new CardInfo(67, 2, 1, 1, 1, arrCardSprite[67]);
        arrAllCardInfo[68] = new CardInfo(68, 2, 1, 1, 2, arrCardSprite[68]);
        arrAllCardInfo[69] = new CardInfo(69, 2, 1, 2, 0, arrCardSprite[69]);
        arrAllCardInfo[70] = new CardInfo(70, 2, 1, 2, 1, arrCardSprite[70]);
        arrAllCardInfo[71] = new CardInfo(71, 2, 1, 2, 2, arrCardSprite[71]);

        arrAllCardInfo[72] = new CardInfo(72, 2, 2, 0, 0, arrCardSprite[72]);
        arrAllCardInfo[73] = new CardInfo(73, 2, 2, 0, 1, arrCardSprite[73]);
        arrAllCardInfo[74] = new CardInfo(74, 2, 2, 0, 2, arrCardSprite[74]);
        arrAllCardInfo[75] = new CardInfo(75, 2, 2, 1, 0, arrCardSprite[75]);
        arrAllCardInfo[76] = new CardInfo(76, 2, 2, 1, 1, arrCardSprite[76]);
        arrAllCardInfo[77] = new CardInfo(77, 2, 2, 1, 2, arrCardSprite[77]);
        arrAllCardInfo[78] = new CardInfo(78, 2, 2, 2, 0, arrCardSprite[78]);
        arrAllCardInfo[79] = new CardInfo(79, 2, 2, 2, 1, arrCardSprite[79]);
        arrAllCardInfo[80] = new CardInfo(80, 2, 2, 2, 2, arrCardSprite[80]);
    }

    /// <summary>
    /// Attribute data for one card; in the table built above, each of the four bytes holds 0, 1 or
    /// 2, in the order the attribute constructor assigns them.
    /// </summary>
    public class CardInfo
    {
        public int nNumber;         // 낱장의 일려번호
        public Sprite CardSprite;   // 스프라이트
        public byte[] m_byCodition; // 색상 개수 모양 음영 저장

        /// <summary>
        /// Number 0, no sprite and four zero bytes; Card's field starts out holding one of these.
        /// </summary>
        public CardInfo()
        {
            nNumber = 0;
            CardSprite = null;
            m_byCodition = new byte[4];
        }

        /// <summary>
        /// The int literals in the table convert implicitly to these byte parameters because they
        /// are constants within byte range.
        /// </summary>
        public CardInfo(int Num, byte Color, byte Count, byte Symnol, byte Shading, Sprite Card)
        {
            nNumber = Num;
            CardSprite = Card;
            m_byCodition = new byte[4];
            m_byCodition[0] = Color;
            m_byCodition[1] = Count;
            m_byCodition[2] = Symnol;
            m_byCodition[3] = Shading;

        }

        /// <summary>
        /// A fresh byte array is allocated and the four values are copied, so changing the copy's
        /// attributes leaves the source intact; the sprite reference is shared.
        /// </summary>
        public CardInfo(CardInfo newCard)
        {
            nNumber = newCard.nNumber;
            CardSprite = newCard.CardSprite;
            m_byCodition = new byte[4];
            m_byCodition[0] = newCard.m_byCodition[0];
            m_byCodition[1] = newCard.m_byCodition[1];
            m_byCodition[2] = newCard.m_byCodition[2];
            m_byCodition[3] = newCard.m_byCodition[3];
        }
    }
}
