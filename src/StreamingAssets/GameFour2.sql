-- ゲームのデータベース。SqliteDatabase が初めて開くときに、この台本を丸ごと実行して作る。
--
-- Sentence.text の書き方 (SentenceManager が読む):
--   $name                 赤ちゃんの名前
--   $job                  職業の名前 (4行目は成功の前置き、6行目は失敗の前置きつき)
--   {ラベル:言葉}          演出。言葉は本文に出て、言葉の終わりの文字数で演出が出る。
--                          ラベルは StagingManager の演出名 (start-Place、middle2-Challenge など)
--   {ラベル:言葉:サブ}     サブの言葉つきの演出 (middle3-Walk と end-Except)。サブは本文に出ない
--   {+}                   ステータスアップ。ここまでの文字数で出る。本文には出ない
-- 一つの話は line 0-6 の七行:
--   0-4 は人生の五行。2行目に {middle2-Challenge:…} が一つ (行の終わりより前)。
--   5 は 2 の失敗版。挑戦の言葉まで 2 と同じ文で、そのあとが違う。
--   6 は 4 の失敗版。
-- 各行に演出が一つ以上、{+} が一つ以上。middle1-Said の言葉は悟り、end-Life の言葉は人生になる。
-- 2行目と5行目は挑戦のあとに演出と {+} を一つ以上。
-- SpecialName の sentence が指す話は、その名前だけが使う。

CREATE TABLE SearchSPName (
	name TEXT NOT NULL,
	SPId INTEGER NOT NULL
);

CREATE TABLE SpecialName (
	id INTEGER PRIMARY KEY,
	jobId INTEGER NOT NULL,
	smallComment TEXT NOT NULL DEFAULT '',
	sentence INTEGER NOT NULL DEFAULT 0,
	status1 TEXT NOT NULL DEFAULT '',
	status2 TEXT NOT NULL DEFAULT '',
	status3 TEXT NOT NULL DEFAULT '',
	endText TEXT NOT NULL DEFAULT ''
);

CREATE TABLE Job (
	id INTEGER PRIMARY KEY,
	name TEXT NOT NULL,
	status TEXT NOT NULL,
	iconNo INTEGER NOT NULL,
	iconColor TEXT NOT NULL,
	effectNo INTEGER NOT NULL DEFAULT 0,
	effectVal INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE SpecialTrophy (
	id INTEGER PRIMARY KEY,
	name TEXT NOT NULL,
	description TEXT NOT NULL,
	iconNo INTEGER NOT NULL,
	iconColor TEXT NOT NULL,
	effectNo INTEGER NOT NULL DEFAULT 0,
	effectVal INTEGER NOT NULL DEFAULT 0,
	needScore INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PreJob (
	id INTEGER PRIMARY KEY,
	good TEXT NOT NULL,
	bad TEXT NOT NULL
);

CREATE TABLE Sentence (
	pattern INTEGER NOT NULL,
	line INTEGER NOT NULL,
	text TEXT NOT NULL,
	PRIMARY KEY (pattern, line)
);

-- 特別な名前。jobId 0 はコメントだけ
INSERT INTO SearchSPName (name, SPId) VALUES
	('たろう', 1), ('タロウ', 1), ('太郎', 1),
	('ゆうしゃ', 2), ('ユウシャ', 2), ('勇者', 2),
	('ぱんだ', 3), ('パンダ', 3), ('panda', 3),
	('ろぼ', 4), ('ロボ', 4), ('robo', 4);

INSERT INTO SpecialName (id, jobId, smallComment, sentence, status1, status2, status3, endText) VALUES
	(1, 0, 'よくある名前だ!', 0, '', '', '', ''),
	(2, 51, 'ｶﾞﾝﾊﾞﾚ勇者!', 10, 'Physical', 'Fantasy', 'Individual', '勇者の伝説が、またひとつ増えたみたい。'),
	(3, 52, '', 11, 'Nature', 'Entertainment', 'Food', ''),
	(4, 53, 'ﾋﾟﾋﾟｯ', 12, 'Machine', 'Mathematics', 'Curiosity', '');

-- 職業。status は一番高いステータス。effectNo 1 は effectVal だけ赤ちゃんのレア率アップ
INSERT INTO Job (id, name, status, iconNo, iconColor, effectNo, effectVal) VALUES
	(1, 'お殿様', 'Pedigree', 1, '#b71c1c', 1, 1),
	(2, '名家の当主', 'Pedigree', 2, '#880e4f', 0, 0),
	(3, 'プロ野球選手', 'Sports', 3, '#1565c0', 0, 0),
	(4, 'マラソン選手', 'Sports', 4, '#0277bd', 0, 0),
	(5, 'ピアニスト', 'Music', 5, '#4a148c', 0, 0),
	(6, 'ロック歌手', 'Music', 6, '#311b92', 0, 0),
	(7, '漫画家', 'Illust', 7, '#e65100', 0, 0),
	(8, '絵本作家', 'Illust', 8, '#ef6c00', 0, 0),
	(9, '小説家', 'Literature', 9, '#5d4037', 0, 0),
	(10, '詩人', 'Literature', 10, '#6d4c41', 0, 0),
	(11, 'ロボット技師', 'Machine', 11, '#455a64', 0, 0),
	(12, '整備士', 'Machine', 12, '#546e7a', 0, 0),
	(13, '司会者', 'Communication', 13, '#f9a825', 0, 0),
	(14, '町内会長', 'Communication', 14, '#fbc02d', 0, 0),
	(15, '先生', 'Education', 15, '#2e7d32', 0, 0),
	(16, '塾講師', 'Education', 16, '#388e3c', 0, 0),
	(17, 'お医者さん', 'Medicine', 17, '#00838f', 1, 1),
	(18, '看護師', 'Medicine', 18, '#0097a7', 0, 0),
	(19, 'お笑い芸人', 'Entertainment', 19, '#d81b60', 0, 0),
	(20, 'アイドル', 'Entertainment', 20, '#ec407a', 0, 0),
	(21, '農家', 'Nature', 21, '#558b2f', 0, 0),
	(22, '森の番人', 'Nature', 22, '#33691e', 0, 0),
	(23, '大工', 'Craftsman', 23, '#795548', 0, 0),
	(24, '家具職人', 'Craftsman', 24, '#8d6e63', 0, 0),
	(25, '消防士', 'Physical', 25, '#c62828', 0, 0),
	(26, 'お相撲さん', 'Physical', 26, '#d84315', 0, 0),
	(27, '執事', 'Servant', 27, '#212121', 0, 0),
	(28, 'ボランティア隊長', 'Servant', 28, '#43a047', 0, 0),
	(29, '研究者', 'Brain', 29, '#1a237e', 0, 0),
	(30, '名探偵', 'Brain', 30, '#283593', 1, 1),
	(31, '料理人', 'Food', 31, '#ff7043', 0, 0),
	(32, 'パン屋さん', 'Food', 32, '#ffa726', 0, 0),
	(33, 'ゲーム作家', 'Creator', 33, '#7b1fa2', 0, 0),
	(34, '映画監督', 'Creator', 34, '#8e24aa', 0, 0),
	(35, '通訳', 'ForeignCo', 35, '#0288d1', 0, 0),
	(36, '外交官', 'ForeignCo', 36, '#039be5', 0, 0),
	(37, 'デザイナー', 'Aesthetics', 37, '#f06292', 0, 0),
	(38, '美容師', 'Aesthetics', 38, '#f48fb1', 0, 0),
	(39, '社長', 'Business', 39, '#ffb300', 1, 2),
	(40, '商人', 'Business', 40, '#ffca28', 0, 0),
	(41, '数学者', 'Mathematics', 41, '#3949ab', 0, 0),
	(42, '会計士', 'Mathematics', 42, '#5c6bc0', 0, 0),
	(43, '弁護士', 'Law', 43, '#37474f', 0, 0),
	(44, '裁判官', 'Law', 44, '#263238', 0, 0),
	(45, '芸術家', 'Individual', 45, '#ab47bc', 0, 0),
	(46, '自由人', 'Individual', 46, '#26a69a', 0, 0),
	(47, '宇宙飛行士', 'Curiosity', 47, '#0d47a1', 1, 2),
	(48, '考古学者', 'Curiosity', 48, '#a1887f', 0, 0),
	(49, '魔法使い', 'Fantasy', 49, '#6a1b9a', 1, 1),
	(50, '占い師', 'Fantasy', 50, '#9575cd', 0, 0),
	(51, '勇者', 'Fantasy', 51, '#ffd600', 1, 3),
	(52, 'パンダ', 'Nature', 52, '#000000', 1, 2),
	(53, 'ロボ', 'Machine', 53, '#90a4ae', 1, 2);

-- 特別なトロフィー。0 はゲームを始めたとき。needScore はその点数 (円) 以上の人生で取れる
INSERT INTO SpecialTrophy (id, name, description, iconNo, iconColor, effectNo, effectVal, needScore) VALUES
	(0, 'はじめの一歩', '赤ちゃんに名前をつけはじめた', 0, '#ffeb3b', 0, 0, 0),
	(1, '千円の人生', '1,000円以上の人生を送った', 1, '#8bc34a', 0, 0, 1000),
	(2, '十万円の人生', '10万円以上の人生を送った', 2, '#03a9f4', 1, 1, 100000),
	(3, '一千万円の人生', '1000万円以上の人生を送った', 3, '#9c27b0', 1, 2, 10000000),
	(4, '十億円の人生', '10億円以上の人生を送った', 4, '#ff5722', 1, 3, 1000000000);

-- 職業の前置き。good は挑戦に成功したとき、bad は失敗したとき
INSERT INTO PreJob (id, good, bad) VALUES
	(0, '伝説の', '見習いの'),
	(1, '天才', 'ぽんこつ'),
	(2, '世界一の', '自称'),
	(3, 'さすらいの', 'なんちゃって'),
	(4, 'カリスマ', 'ひよっこ'),
	(5, 'みんなの', 'ひとりぼっちの');

-- ふつうの話
INSERT INTO Sentence (pattern, line, text) VALUES
	(0, 0, '$nameは{start-Place:しずかな港町}で生まれた。{+}産声は{start-Megaphone:ﾎﾟｰｯ!}と汽笛のようだった。{+}'),
	(0, 1, 'よちよち歩きのころ「{middle1-Said:海はぼくのもの}」と言い出し、{+}{middle1-DreamPlace:水平線の向こう}を夢見た。{+}'),
	(0, 2, 'ある日、巨大なカモメの群れに{middle2-Challenge:立ち向かった}。{+}見事に追い払い、町の{middle2-Favor:ヒーロー}になった。{+}'),
	(0, 3, 'それからは毎朝{middle3-Walk:防波堤:今日も風が強い}を歩き、{+}{middle3-Confidence:潮の読み}を磨いた。{+}'),
	(0, 4, 'やがて$nameは{end-Job:$job}になり、{+}{end-Place:港町}で{end-Life:潮風の人生}を送った。{+}'),
	(0, 5, 'ある日、巨大なカモメの群れに{middle2-Challenge:立ち向かった}。{+}あっさりパンを奪われ、{middle2-Lose:カモメ団}に笑われた。{+}'),
	(0, 6, 'それでも$nameは{end-Job:$job}になり、{+}{end-Resistance:カモメ団}と張り合う{end-Life:しょっぱい人生}を送った。{+}'),

	(1, 0, '$nameには{start-Brother:ごろう}という兄がいた。{+}兄は毎日{start-Megaphone:ｶﾞﾝﾊﾞﾚ!}と叫んでくれた。{+}'),
	(1, 1, '小学生の$nameは{middle1-Enemy:宿題の山}と出会い、{+}{middle1-SelfName:$name}の名にかけて戦いを誓った。{+}'),
	(1, 2, 'そして伝説の{middle2-Challenge:夏休み最終日}に挑んだ。{+}一晩で山を崩し、{middle2-Discovery:やればできる}と知った。{+}'),
	(1, 3, '大人になった$nameは{middle3-Battle:締め切り}と戦い、{+}{middle3-Confidence:徹夜力}を身につけた。{+}'),
	(1, 4, 'ついに{end-Job:$job}として{end-Power:根性}を認められ、{+}{end-Life:やりきった人生}を送った。{+}'),
	(1, 5, 'そして伝説の{middle2-Challenge:夏休み最終日}に挑んだ。{+}山は崩れず、{middle2-Lose:宿題の山}に埋もれて眠った。{+}'),
	(1, 6, 'ぎりぎり{end-Job:$job}になったが{end-Except:宿題の山:ギリギリ力}はまだ続き、{+}{end-Life:追われる人生}を送った。{+}'),

	(2, 0, '$nameは{start-Place:ふしぎな森}の切り株の上で生まれた。{+}リスたちが{start-Megaphone:ｵﾒﾃﾞﾄｳ!}と騒いだ。{+}'),
	(2, 1, '三歳の$nameは「{middle1-Said:どんぐりはお金}」と言い出し、{+}{middle1-DreamPlace:どんぐり銀行}の夢を見た。{+}'),
	(2, 2, '十五歳、森の{middle2-Challenge:どんぐり相場}に全財産を賭けた。{+}大当たりしてリスたちに{middle2-Favor:感謝}された。{+}'),
	(2, 3, 'やがて{middle3-Devote:森の奥の泉}に毎日どんぐりを捧げ、{+}{middle3-Confidence:森の知恵}を得た。{+}'),
	(2, 4, 'そして$nameは{end-Job:$job}となり、{+}{end-Place:ふしぎな森}で{end-Life:実りある人生}を送った。{+}'),
	(2, 5, '十五歳、森の{middle2-Challenge:どんぐり相場}に全財産を賭けた。{+}大暴落して{middle2-Lose:リス組合}に追われた。{+}'),
	(2, 6, 'それでも$nameは{end-Job:$job}となり、{+}{end-Resistance:リス組合}から逃げつつ{end-Life:ほろにが人生}を送った。{+}'),

	(3, 0, '$nameは{start-Parent:おとうさん}の鼻歌の中で生まれた。{+}病院中に{start-Megaphone:ﾗﾗﾗｰ!}が響いた。{+}'),
	(3, 1, '{middle1-SelfName:$name}はよく空を見上げ、{+}{middle1-Enemy:かみなり雲}をにらんでいた。{+}'),
	(3, 2, '二十歳の夏、自作の凧で{middle2-Challenge:空を飛ぼうとした}。{+}凧は高く舞い、{middle2-Discovery:風と友達}になった。{+}'),
	(3, 3, 'それから$nameは{middle3-Walk:丘の上:今日はいい風}へ通い、{+}{middle3-Battle:向かい風}と戦い続けた。{+}'),
	(3, 4, '最後は{end-Job:$job}として{end-Power:風の力}を手にし、{+}{end-Life:ふわふわの人生}を送った。{+}'),
	(3, 5, '二十歳の夏、自作の凧で{middle2-Challenge:空を飛ぼうとした}。{+}凧は木に引っかかり、{middle2-Lose:かみなり雲}が笑った。{+}'),
	(3, 6, '最後は{end-Job:$job}になったが{end-Except:かみなり雲:へこたれない力}は消えず、{+}{end-Life:雨もようの人生}を送った。{+}');

-- 特別な名前の話 (SpecialName.sentence)
INSERT INTO Sentence (pattern, line, text) VALUES
	(10, 0, '$nameは{start-Place:はじまりの村}で生まれた。{+}村長が{start-Megaphone:ﾕｳｼｬﾀﾞ!}と叫んだ。{+}'),
	(10, 1, '木の棒を握った$nameは「{middle1-Said:世界はぼくが救う}」と言い、{+}{middle1-Enemy:魔王}のうわさを聞いた。{+}'),
	(10, 2, '十六歳、ついに{middle2-Challenge:魔王の城}へ向かった。{+}魔王を説得して、{middle2-Favor:仲直り}させた。{+}'),
	(10, 3, 'その後も{middle3-Battle:世界の困りごと}と戦い、{+}{middle3-Confidence:勇気}を振りかざした。{+}'),
	(10, 4, '$nameは{end-Job:$job}として{end-Place:王都}に像が建ち、{+}{end-Life:伝説の人生}を送った。{+}'),
	(10, 5, '十六歳、ついに{middle2-Challenge:魔王の城}へ向かった。{+}道に迷い、{middle2-Lose:スライム}に負けた。{+}'),
	(10, 6, '$nameは{end-Job:$job}と呼ばれつつ{end-Resistance:スライム}に追われ、{+}{end-Life:ゆるい伝説の人生}を送った。{+}'),

	(11, 0, '$nameは白と黒のおくるみで生まれた。{+}見物客が{start-Megaphone:ｶﾜｲｲ!}と押し寄せた。{+}'),
	(11, 1, '笹ばかり食べる$nameは{middle1-DreamPlace:竹林の楽園}を夢見て、{+}ごろごろ転がった。{+}'),
	(11, 2, 'ある日、{middle2-Challenge:逆立ち}に挑戦した。{+}見事に決まり、{middle2-Favor:大人気}になった。{+}'),
	(11, 3, '{middle3-Walk:竹林:笹がおいしい}で暮らす$nameは、{+}{middle3-Confidence:ごろごろ力}を極めた。{+}'),
	(11, 4, 'ついに本物の{end-Job:$job}と認められ、{+}{end-Life:もぐもぐ人生}を送った。{+}'),
	(11, 5, 'ある日、{middle2-Challenge:逆立ち}に挑戦した。{+}ころんと転がり、{middle2-Lose:木の枝}に負けた。{+}'),
	(11, 6, 'なんとか{end-Job:$job}と認められ、{+}{end-Place:竹林}で{end-Life:ごろごろ人生}を送った。{+}'),

	(12, 0, '$nameは{start-Place:町工場}で組み立てられた……のではなく生まれた。{+}第一声は{start-Megaphone:ﾋﾟﾎﾟﾊﾟ!}だった。{+}'),
	(12, 1, '$nameは{middle1-SelfName:$name}と書いた名札を胸に、{+}{middle1-Enemy:サビ}を何よりこわがった。{+}'),
	(12, 2, '十歳で{middle2-Challenge:自動お片付け機}の発明に挑んだ。{+}部屋がぴかぴかになり、{middle2-Discovery:発明は楽しい}と知った。{+}'),
	(12, 3, '大人になった$nameは{middle3-Devote:秘密の研究所}にすべてを捧げ、{+}{middle3-Confidence:ネジ締め力}を極めた。{+}'),
	(12, 4, 'そして$nameは{end-Job:$job}になり、{+}{end-Power:発明の力}で{end-Life:ピカピカの人生}を送った。{+}'),
	(12, 5, '十歳で{middle2-Challenge:自動お片付け機}の発明に挑んだ。{+}機械は部屋を散らかし、{middle2-Lose:ガラクタの山}ができた。{+}'),
	(12, 6, 'それでも$nameは{end-Job:$job}になり、{+}{end-Resistance:サビ}と戦う{end-Life:ギシギシの人生}を送った。{+}');
