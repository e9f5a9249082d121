// Android 片段工程：在这里写要插入的 Java 代码，用 javac + d8 编译后以 baksmali 转成 smali，
// 再把生成的 smali 复制到项目的 smali 目录。
public class Snippet {
    public static void run(android.content.Context context) {
    }
}
