// ホームのバナー. ページ送りは MUUIPager のまま.
public class MUUIBanner : MUUIPager {
}
