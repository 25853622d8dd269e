using System;
using System.Collections.Generic;

namespace SOLRAVIK
{
    /// <summary>
    /// The launcher's texts. Each row is { Vietnamese, English, Chinese }.
    /// </summary>
    internal static class LangStore
    {
        public static readonly Dictionary<string, string[]> Data = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            // Main window
            { "STR_HOME", new[] { "TRANG CHỦ", "HOME", "首页" } },
            { "STR_TOOLS", new[] { "CÔNG CỤ", "TOOLS", "工具" } },
            { "STR_SETTING", new[] { "CÀI ĐẶT", "SETTINGS", "设置" } },
            { "STR_ACCOUNT", new[] { "TÀI KHOẢN", "ACCOUNT", "账户" } },
            { "STR_SHOP", new[] { "CỬA HÀNG", "SHOP", "商店" } },
            { "STR_EVENTS", new[] { "SỰ KIỆN", "EVENTS", "活动" } },
            { "STR_FOOTER", new[] { "Bản quyền © 2026 SOLRAVIK", "Copyright © 2026 SOLRAVIK", "版权所有 © 2026 SOLRAVIK" } },

            // Login
            { "STR_LOGIN_TITLE", new[] { "ĐĂNG NHẬP HỆ THỐNG", "SYSTEM LOGIN", "系统登录" } },
            { "STR_USER", new[] { "Tài khoản:", "Account:", "账号:" } },
            { "STR_PASS", new[] { "Mật khẩu:", "Password:", "密码:" } },
            { "STR_HWID", new[] { "HWID:", "HWID:", "机器码:" } },
            { "STR_BTN_LOGIN", new[] { "ĐĂNG NHẬP", "LOGIN", "登录" } },
            { "STR_BTN_REGISTER", new[] { "ĐĂNG KÝ", "REGISTER", "注册" } },
            { "STR_REMEMBER", new[] { "Ghi nhớ", "Remember me", "记住我" } },
            { "STR_FORGOT", new[] { "Quên mật khẩu?", "Forgot Password?", "忘记密码?" } },
            { "STR_SERVER", new[] { "Máy chủ:", "Server:", "服务器:" } },

            // Register, forgotten password, update
            { "STR_REG_TITLE", new[] { "ĐĂNG KÝ TÀI KHOẢN", "REGISTER ACCOUNT", "注册账户" } },
            { "STR_REG_FULLNAME", new[] { "Họ tên:", "Full name:", "姓名:" } },
            { "STR_REG_EMAIL", new[] { "Email:", "Email:", "邮箱:" } },
            { "STR_REG_EMPTY", new[] { "Vui lòng nhập đầy đủ thông tin!", "Please fill in every field.", "请填写所有信息!" } },
            { "STR_FORGOT_TITLE", new[] { "QUÊN MẬT KHẨU", "FORGOT PASSWORD", "忘记密码" } },
            { "STR_FORGOT_SEND", new[] { "GỬI", "SEND", "发送" } },
            { "STR_FORGOT_EMPTY", new[] { "Vui lòng nhập email!", "Please enter your email.", "请输入邮箱!" } },
            { "STR_UPDATE_TITLE", new[] { "CẬP NHẬT", "UPDATE", "更新" } },
            { "STR_UPDATE_MSG", new[] { "Đã có phiên bản mới.", "A new version is available.", "有新版本可用。" } },
            { "STR_UPDATE_CURRENT", new[] { "Phiên bản hiện tại: {0}", "Current version: {0}", "当前版本: {0}" } },
            { "STR_UPDATE_NEW", new[] { "Phiên bản mới: {0}", "New version: {0}", "新版本: {0}" } },
            { "STR_UPDATE_BTN", new[] { "TẢI BẢN MỚI", "DOWNLOAD UPDATE", "下载更新" } },

            // Tools tab
            { "STR_MY_PURCHASED", new[] { "CÔNG CỤ ĐÃ MUA", "MY PURCHASED TOOLS", "已购工具" } },
            { "STR_DOWNLOAD", new[] { "TẢI VỀ", "DOWNLOAD", "下载" } },
            { "STR_LOADING", new[] { "Đang tải...", "Loading...", "加载中..." } },
            { "STR_NO_TOOLS", new[] { "Bạn chưa sở hữu phần mềm nào.", "You do not own any tools yet.", "您尚未拥有任何软件。" } },
            { "STR_AUTH_FAILED", new[] { "Xác thực thất bại!", "Authentication failed!", "验证失败!" } },
            { "STR_CONNECT_ERR", new[] { "Lỗi kết nối!", "Connection error!", "连接错误!" } },
            { "STR_PERMANENT", new[] { "Vĩnh viễn", "Permanent", "永久" } },
            { "STR_OPEN_TOOL", new[] { "MỞ TOOL", "OPEN TOOL", "打开工具" } },
            { "STR_OPENING", new[] { "Đang mở", "Opening", "正在打开" } },
            { "STR_HWID_CHANGED", new[] { "Thiết bị không hợp lệ!", "Invalid device!", "设备无效!" } },
            { "STR_ERR_DEBUGGER", new[] { "Vi phạm bảo mật: Phát hiện trình gỡ lỗi!", "Security Violation: Debugger Detected!", "安全违规: 检测到调试器!" } },
            { "STR_ERR_PROXY", new[] { "Vi phạm bảo mật: Phát hiện proxy/chuyển hướng!", "Security Violation: Proxy/Redirection Detected!", "安全违规: 检测到代理/重定向!" } },

            // Settings tab
            { "STR_LANG_TITLE", new[] { "CẤU HÌNH NGÔN NGỮ", "LANGUAGE SETTINGS", "语言设置" } },
            { "STR_APPLY", new[] { "ÁP DỤNG", "APPLY", "应用" } },
            { "STR_SECURITY_CONFIG", new[] { "CẤU HÌNH BẢO MẬT", "SECURITY SETTINGS", "安全设置" } },
            { "STR_SECURITY_KEY", new[] { "Khóa bảo mật:", "Security Key:", "安全密钥:" } },
            { "STR_IPSERVER", new[] { "  IP MÁY CHỦ  ", "  IP SERVER  ", "  服务器 IP  " } },
            { "STR_ADD_IP", new[] { "THÊM IP", "ADD IP", "添加 IP" } },
            { "STR_IP_EMPTY", new[] { "Nhập IP trước!", "Enter an IP first!", "请先输入 IP!" } },
            { "STR_NO_TOOL_PURCHASED", new[] { "Chức năng chỉ dành chi khách hàng đã kích hoạt sản phẩm!", "This feature is only for customers with an activated product!", "此功能仅限已激活产品的客户使用!" } },
            { "STR_ALREADY_HAS_IP", new[] { "Tài khoản đã có IP Server!", "This account already has a server IP!", "该账户已有服务器 IP!" } },
            { "STR_INVALID_IP", new[] { "IP không hợp lệ!", "Invalid IP!", "IP 无效!" } },
            { "STR_IP_ADD_OK", new[] { "Add IP thành công!", "IP added successfully!", "IP 添加成功!" } },
            { "STR_IP_EXISTS_GLOBAL", new[] { "IP này đã được tài khoản khác đăng ký!", "This IP is already registered by another account!", "该 IP 已被其他账户注册!" } },
            { "STR_IP_ADD_FAIL", new[] { "Add IP thất bại!", "Failed to add IP!", "IP 添加失败!" } },

            // Plugin file dialog
            { "STR_PLUGIN_SETTING", new[] { "CÀI ĐẶT PLUGIN", "PLUGIN SETTING", "插件设置" } },
            { "STR_SEC_EMPTY", new[] { "Vui lòng nhập Khóa bảo mật!", "Please enter the Security Key!", "请输入安全密钥!" } },
            { "STR_DOWNLOAD_ING", new[] { "ĐANG TẢI...", "DOWNLOADING...", "下载中..." } },
            { "STR_NO_IP_FOUND", new[] { "Tài khoản của bạn chưa đăng ký gói IP Server. Vui lòng liên hệ Admin!", "Your account has no server IP registered. Please contact the admin!", "您的账户尚未注册服务器 IP,请联系管理员!" } },
            { "STR_TOKEN_EXPIRED", new[] { "Phiên làm việc hết hạn hoặc thiết bị không hợp lệ!", "Session expired or invalid device!", "会话已过期或设备无效!" } },
            { "STR_SEC_API_ERR", new[] { "Lỗi kết nối máy chủ!", "Server connection error!", "服务器连接错误!" } },
            { "STR_SEC_SAVE_TITLE", new[] { "Chọn nơi lưu cấu hình", "Choose where to save the configuration", "选择配置保存位置" } },
            { "STR_SEC_SUCCESS", new[] { "Tạo file cấu hình thành công!", "Configuration file created successfully!", "配置文件创建成功!" } },

            // Account tab
            { "STR_ACC_LOAD_ERR", new[] { "Không tải được thông tin tài khoản.", "Failed to load account information.", "无法加载账户信息。" } },
            { "STR_ACC_INVALID", new[] { "Máy chủ trả về dữ liệu tài khoản không hợp lệ.", "Invalid account data returned from server.", "服务器返回的账户数据无效。" } },
            { "STR_ACC_ACTIVE", new[] { "Hoạt động", "Active", "已激活" } },
            { "STR_ACC_LOCKED", new[] { "Bị khóa", "Locked", "已锁定" } },
            { "STR_ACC_INACTIVE", new[] { "Chưa kích hoạt", "Inactive", "未激活" } },
            { "STR_ACC_FULLNAME", new[] { "Họ tên", "Full Name", "姓名" } },
            { "STR_ACC_EMAIL", new[] { "Email", "Email", "邮箱" } },
            { "STR_ACC_BALANCE", new[] { "Số dư", "Balance", "余额" } },
            { "STR_ACC_EXPIRE", new[] { "Hạn dùng", "Expire Date", "到期日" } },
            { "STR_ACC_NOEXPIRE", new[] { "Không thời hạn", "No expiration", "无期限" } },
            { "STR_ACC_STATUS", new[] { "Trạng thái", "Status", "状态" } },
            { "STR_ACC_HWID", new[] { "HWID", "HWID", "机器码" } },
            { "STR_RECHARGE", new[] { "NẠP TIỀN", "RECHARGE", "充值" } },
            { "STR_PAYPAL_AMOUNT", new[] { "Nhập số tiền (USD)", "Enter amount (USD)", "输入金额 (USD)" } },
            { "STR_PAYPAL_PAY", new[] { "Thanh toán PayPal", "Pay with PayPal", "使用 PayPal 支付" } },
            { "STR_PAYPAL_AMOUNT_INVALID", new[] { "Vui lòng nhập số tiền hợp lệ", "Please enter a valid amount", "请输入有效金额" } },
            { "STR_PAYPAL_OPENING", new[] { "Đang mở PayPal...", "Opening PayPal...", "正在打开 PayPal..." } },
            { "STR_PAYPAL_OPEN_ERROR", new[] { "Lỗi mở PayPal: ", "PayPal open error: ", "打开 PayPal 出错: " } },
            { "STR_OPEN_QQAPP", new[] { "Mở QQAPP", "Open QQ app", "打开 QQ" } },
            { "STR_APP_NOT_FOUND", new[] { "Lỗi mở APP", "Could not open the app", "无法打开应用" } },

            // Shop tab
            { "STR_OWNED", new[] { "ĐÃ SỞ HỮU", "OWNED", "已拥有" } },
            { "STR_ALREADY_PURCHASED", new[] { "ĐÃ MUA", "ALREADY PURCHASED", "已购买" } },
            { "STR_BUY", new[] { "MUA 🛒", "BUY 🛒", "购买 🛒" } },
            { "STR_BUY_SUCCESS", new[] { "Mua thành công", "Purchase successful", "购买成功" } },
            { "STR_BUY_FAIL", new[] { "Mua thất bại: số dư không đủ", "Purchase failed: insufficient balance", "购买失败: 余额不足" } },
            { "STR_API_ERROR", new[] { "Lỗi API", "API Error", "API 错误" } },

            // Events tab
            { "STR_NO_EVENTS", new[] { "Chưa có thông báo nào.", "No notices yet.", "暂无公告。" } },

            // Game file tools
            { "STR_TOOL1_TITLE", new[] { "Mã hóa File Game (IGCN)", "Game File Encryption (IGCN)", "游戏文件加密 (IGCN)" } },
            { "STR_ADD_FILES", new[] { "Thêm File", "Add Files", "添加文件" } },
            { "STR_ADD_FOLDER", new[] { "Thêm Thư Mục", "Add Folder", "添加文件夹" } },
            { "STR_CHECK_FILES", new[] { "Kiểm tra", "Check", "检查" } },
            { "STR_PROCESS", new[] { "BẮT ĐẦU XỬ LÝ", "PROCESS NOW", "开始处理" } },
            { "STR_CLEAR", new[] { "Xóa Danh Sách", "Clear All", "清空列表" } },
            { "STR_BROWSE", new[] { "Chọn Nơi Lưu", "Browse", "选择保存位置" } },
            { "STR_FILTER_GAME", new[] { "File Game", "Game Files", "游戏文件" } },
            { "STR_FILTER_ALL", new[] { "Tất cả File", "All Files", "所有文件" } },
            { "STR_STATUS_COUNT", new[] { "Số lượng file: {0}", "Files: {0}", "文件数量: {0}" } },
            { "STR_ERR_NO_KEY", new[] { "Chưa có Security Key trong Config.ini!", "No Security Key in Config.ini!", "Config.ini 中没有安全密钥!" } },
            { "STR_PROCESS_DONE", new[] { "Đã tạo thành công", "Files created:", "成功生成" } },
            { "STR_CODE_INFO", new[] { "Mã", "Code", "代码" } },
            { "STR_ERR_PROCESS", new[] { "Lỗi xử lý", "Processing error", "处理错误" } },

            // Shared
            { "STR_NOTICE", new[] { "Thông báo", "Notice", "通知" } },
            { "STR_NOTIFY", new[] { "Thông báo", "Notice", "通知" } },
            { "STR_SUCCESS", new[] { "Thành công", "Success", "成功" } },
            { "STR_ERROR", new[] { "Lỗi", "Error", "错误" } },
            { "STR_ERR", new[] { "Lỗi: ", "Error: ", "错误: " } },
        };
    }
}
