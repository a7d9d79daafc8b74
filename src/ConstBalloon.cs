/// <summary>
/// Texts of the balloon and the constants of the game. In BabyTalk each entry is three pages,
/// shown at birth, after naming and before the life; a page is one to three balloon lines, written
/// here as one string with the lines split by '|'.
/// </summary>
public static class ConstBalloon
{
	/// <summary>
	/// Turns each page string into its balloon lines: "a|b" gives {"a", "b"}, and a page without
	/// '|' gives one line. It is private to ConstBalloon, yet the nested classes can call it, as C#
	/// allows for members of an enclosing type.
	/// </summary>
	private static string[][] Pages (params string[] pages)
	{
		string[][] box = new string[pages.Length][];
		for (int i = 0; i < pages.Length; i++) {
			box [i] = pages [i].Split ('|');
		}
		return box;
	}

	/// <summary>
	/// Lines of the talk shown on the start screen.
	/// </summary>
	public static class StartDisplayTalk
	{
		/// <summary>
		/// A const, so its value is compiled into each place that reads it.
		/// </summary>
		public const string InitialTalk = "ようこそ、名づけの部屋へ。ここでは名前ひとつで赤ちゃんの人生が決まるよ。";
		// 0 to 13 from section 1; one more line opens with each section (14 is section 2, 21 is 9).
		public static readonly string[] Talk = new string[] {
			"名前は一生もの。でも人生は一回きり。",
			"今日も世界のどこかで赤ちゃんが名前を待ってるよ。",
			"画数より勢いが大事…かもしれない。",
			"好きな食べ物の名前をつける人、けっこう多いんだ。",
			"人生で稼いだ円は、ぜんぶ世界に積み上がるよ。",
			"同じ名前なら、同じ人生。ふしぎだね。",
			"スタートを押すと赤ちゃんが生まれるよ。",
			"ねむい…あ、ちがう、ぼくは赤ちゃんじゃない。",
			"名前が長いと人生も長い…わけではない。",
			"ちょうせんの答えは、だいたい勘でいいよ。",
			"記録を開くと世界の合計が見られるよ。",
			"ミルクの時間だよ。…まだ生まれてなかった。",
			"ひらがなでもカタカナでも漢字でもどうぞ。",
			"ペットの名前をつけたら、どうなるんだろう。",
			"れあな赤ちゃんが、ときどき混ざるようになったよ。",
			"Sれあの子は、ちょっとだけ人生が濃いんだ。",
			"SSれあを見たら、今日はいい日。",
			"世界の合計、もう数えるのがたいへん。",
			"Exれあの子は、生まれた時から貫禄がある。",
			"でびるな赤ちゃんも、名前しだいでいい子になるよ。",
			"神さまも赤ちゃんからはじまるんだって。",
			"最後の目標は777京円。世界、そろそろ満腹かも。"
		};
	}

	/// <summary>
	/// Each array below lists the babies of one kind; entry [k][p][l] is line l of page p of baby
	/// k. NORMAL has 8 entries, Rare 4, SRare 2, and every other kind 1.
	/// </summary>
	public static class BabyTalk
	{
		/// <summary>
		/// Every entry here and below has exactly three pages, so page indices 0 to 2 hold for
		/// every baby in every array.
		/// </summary>
		public static readonly string[][][] NORMAL = new string[][][] {
			Pages ("おぎゃあ！|名前をつけてね。", "その名前、いただきます。|得意なことを選んでね。", "では、人生いってきます！"),
			Pages ("ばぶー。|なまえ、ください。", "ふむふむ、わるくない。|何が得意になるかな？", "ちょっと人生してくる。"),
			Pages ("ここはどこ？ぼくはだれ？|…名前で決めて。", "それがぼくの名前かあ。|得意なこと、選んでいい？", "人生っておかわりできる？|いってきます。"),
			Pages ("生まれました。|とりあえず名前を。", "名前ゲット！|次は得意なこと。", "がんばって稼いでくる！"),
			Pages ("ふぎゃ。|ミルクより先に名前がほしい。", "いい響き…！|得意なことも決めて。", "世界にお金、足してくるね。"),
			Pages ("おはようございます。|名前、まだですか？", "しっくりきた。|得意なことを選んでね。", "じゃ、一生ぶん行ってきます。"),
			Pages ("うまれたて、ほやほや。|名前をどうぞ。", "その名前で生きていく。|得意なこと、何にする？", "大物になって帰ってくる！"),
			Pages ("ばぶ。|（名前をつけてほしそうに見ている）", "ばぶばぶ！（よろこんでいる）|得意なことを選んであげて。", "ばぶー！（人生へ出発した）")
		};
		/// <summary>
		/// First pages of the rarer kinds carry up to three lines, so a page can be one, two or
		/// three lines long.
		/// </summary>
		public static readonly string[][][] Rare = new string[][][] {
			Pages ("キラッ。|れあな赤ちゃん、参上。|名前をつけてね。", "れあな名前、ありがとう。|得意なことを選んで。", "れあな人生、見せてくる！"),
			Pages ("ちょっとだけ光ってます。|名前、よろしく。", "名前も光ってる！|得意なことは？", "まぶしい人生にしてくる。"),
			Pages ("れあです。|名前はかっこいいのがいい。", "うん、かっこいい！|次は得意なこと。", "れあに、いってきます。"),
			Pages ("当たりの赤ちゃんだよ。|名前をつけて。", "当たりの名前だね。|得意なことを選んで。", "大当たりの人生にする！")
		};
		public static readonly string[][][] SRare = new string[][][] {
			Pages ("Sれあ、誕生。|名前で運命が決まるよ。", "その名前、運命を感じる。|得意なことを選んで。", "運命、つかんでくる！"),
			Pages ("ただ者じゃない赤ちゃんです。|名前をどうぞ。", "ただ者じゃない名前だ。|得意なことは？", "ただ者じゃない人生へ！")
		};
		public static readonly string[][][] SSRare = new string[][][] {
			Pages ("SSれあ！|まわりの赤ちゃんがざわついてる。|名前をつけて。", "名前を聞いて世界がふるえた。|得意なことを選んで。", "伝説、つくってくる。")
		};
		public static readonly string[][][] SSSRare = new string[][][] {
			Pages ("SSSれあ…！|生まれながらのオーラ。|名前をください。", "その名、歴史に残るね。|得意なことを選んで。", "歴史の教科書で会おう。")
		};
		public static readonly string[][][] ExRare = new string[][][] {
			Pages ("Exれあ。|赤ちゃん界の規格外。|名前をどうぞ。", "規格外の名前、受け取った。|得意なことは？", "規格外に生きてくる！")
		};
		public static readonly string[][][] ExpRare = new string[][][] {
			Pages ("ふはは、でびるな赤ちゃんだ。|名前をつけるがよい。", "よかろう、その名で生きてやる。|得意なことを選べ。", "では世界を…ちょっと良くしてくる。")
		};
		public static readonly string[][][] ExppRare = new string[][][] {
			Pages ("神です。|赤ちゃんですが神です。|名前をどうぞ。", "ありがたい名前だ。|得意なことを選ぶがよい。", "人の一生、体験してくる。")
		};
		public static readonly string[][][] NekoRare = new string[][][] {
			Pages ("にゃ。|せんしゃに乗ったねこ、到着。|名前をつけるにゃ。", "いい名前にゃ。|得意なことを選ぶにゃ。", "せんしゃで人生を進むにゃ！")
		};
		public static readonly string[][][] RibonRare = new string[][][] {
			Pages ("りぼん、ついてます。|名前もかわいいのがいいな。", "かわいい！ありがとう。|得意なことを選んでね。", "りぼんをなびかせて、いってきます。")
		};
		public static readonly string[][][] GaoRare = new string[][][] {
			Pages ("がおー！|かいじゅうっぽい赤ちゃん。|名前をつけて。", "がお！（気に入った）|得意なことは？", "がおー！（出発）")
		};
		public static readonly string[][][] KumaRare = new string[][][] {
			Pages ("くま…。|くまの赤ちゃんです。|名前を、くま。", "いい名前、くま。|得意なことを選ぶ、くま。", "冬眠せずにがんばる、くま。")
		};
		public static readonly string[][][] NezumiRare = new string[][][] {
			Pages ("ちゅう。|めったに出ない、ねずみの赤ちゃん。|名前をどうぞ。", "ちゅちゅう！（大よろこび）|得意なことを選んで。", "小さな体で大きく稼ぐ、ちゅう。")
		};
	}

	/// <summary>
	/// These pages are plain line arrays, not split on '|': eight pages, indices 0 to 7, with 3, 2,
	/// 2, 2, 2, 2, 2 and 3 lines.
	/// </summary>
	public static class NextGameTalk
	{
		// Page i is shown when section i + 1 reaches its target, before section i + 2 begins.
		public static readonly string[][] Talk = new string[][] {
			new string[] { "目標達成！世界がすこし豊かになった。", "次の目標は1000万円。", "れあな赤ちゃんも生まれるようになるよ。" },
			new string[] { "1000万円たまった！", "次は15億円。Sれあの赤ちゃんが仲間入り。" },
			new string[] { "15億円！世界がざわざわしてる。", "次は1000億円。SSれあが出るかも。" },
			new string[] { "1000億円！", "次は2兆円。SSSれあの気配がする。" },
			new string[] { "2兆円！もう国家予算の話だね。", "次は15兆円。Exれあが目をさます。" },
			new string[] { "15兆円！", "次は150兆円。でびるな赤ちゃんが来るかも。" },
			new string[] { "150兆円！世界がまぶしい。", "次は2000兆円。神な赤ちゃんの番だ。" },
			new string[] { "2000兆円！", "いよいよ最後。目標は777京円。", "名づけの腕、見せてね。" }
		};
	}

	/// <summary>
	/// Four lines, read in order.
	/// </summary>
	public static class NewGameTalk
	{
		public static readonly string[] Talk = new string[] {
			"はじめまして。ここは名づけの部屋。",
			"赤ちゃんに名前をつけると、その名前どおりの人生がはじまるよ。",
			"人生で稼いだ円は、世界の合計に足される。",
			"まずは20万円をめざそう！"
		};
	}

	/// <summary>
	/// Thirteen labels, indices 0 to 12.
	/// </summary>
	public static class Fight
	{
		// Labels of the two challenge answers, picked by the level.
		public static readonly string[] TEXT = new string[] {
			"がんばる", "にげる", "ねる", "おやつ", "うたう", "なく", "おどる",
			"土下座", "じゃんけん", "全力疾走", "ひらきなおる", "人にたのむ", "気合い"
		};
	}

	/// <summary>
	/// App title, version and link strings; being const, they are compiled into the code that uses
	/// them, so a change shows only once that code is rebuilt.
	/// </summary>
	public static class Game
	{
		public const string APP_TITLE = "ばぶばぶ命名劇場";
		public const string APP_VER = "1.0.0";
		public const string APP_IOS_URL = "https://example.com/babu-meimei/ios";
		public const string APP_ARD_URL = "https://example.com/babu-meimei/android";
		public const string APP_IOS_MARKET_URL = "https://example.com/babu-meimei/ios/review";
		public const string APP_ARD_MARKET_URL = "https://example.com/babu-meimei/android/review";
		public const string PRODUCT_MAIL = "mailto:support@example.com";
	}
}
