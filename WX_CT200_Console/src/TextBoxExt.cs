/*
 * A TextBox that limits typed and pasted text to characters matching the regular expression held
 * in Mask. WndProc intercepts the character message and the paste message. Typed characters go to
 * OnChar, and the message is dropped when OnChar marks it handled. Paste goes to OnPaste, which
 * inserts clipboard text only if every character except CR and LF matches, shortened to fit
 * MaxLength. The pattern is built anew on each keystroke and each paste, so a change to Mask takes
 * effect at once.
 */
namespace WX_CT200_Console
{
    using System;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    //*********************************************************************************
    //TextBoxを継承したクラスでキーイベントをフックして入力を制限する
    public class TextBoxExt : TextBox
    {
        private string _Mask;
        private System.ComponentModel.IContainer components;

        //*********************************************************************
        //コンストラクタ
        public TextBoxExt()
        {
            InitializeComponent();
            // An empty pattern matches every string, so until Mask is set nothing is filtered.
            _Mask = string.Empty;
        }

        //*********************************************************************
        /// <summary>
        ///正規表現を入力し、入力できる文字列を制限します。
        /// </summary>
        [System.ComponentModel.Description("正規表現を入力し、入力できる文字列を制限します。")]
        [System.ComponentModel.Category("入力制限")]
        public virtual string Mask
        {
            get { return _Mask; }
            set { _Mask = value; }
        }

        //*********************************************************************
        //キーイベントをフックしてキー入力を制限する
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            //入力文字をフックして入力を制限する
            switch (m.Msg)
            {
                //KeyPressイベント
                case 0x102:
                    // WParam carries the character code of the typed key.
                    var kpe = new KeyPressEventArgs((char)(int)m.WParam);
                    this.OnChar(kpe);
                    if (kpe.Handled)
                    {
                        // Returning without calling base.WndProc discards the character.
                        return;
                    }

                    break;

                //ペースト
                case 0x302:
                    // 0x302 is the paste message. It never reaches the base control, so OnPaste
                    // alone decides what gets inserted; a read-only box takes nothing.
                    if (!this.ReadOnly)
                    {
                        this.OnPaste(new System.EventArgs());
                    }
                    return;
            }

            base.WndProc(ref m);
        }

        //*********************************************************************
        //文字入力チェック
        protected virtual void OnChar(KeyPressEventArgs e)
        {
            // 制御文字か？
            if (Char.IsControl(e.KeyChar))
            {
                // Control characters such as backspace always pass, so editing keys keep working
                // whatever the mask.
                return;
            }

            //正規表現に一致するかチェック
            var regex = new Regex(_Mask);

            //入力文字が正しくない場合は、イベントをキャンセル
            if (regex.IsMatch(e.KeyChar.ToString()) == false)
            {
                // The pattern is tested against one character at a time. An unanchored pattern
                // such as "[0-9A-F]" therefore admits a character if it matches anywhere in that
                // one-character string.
                e.Handled = true;
            }
        }

        //*********************************************************************
        //ペースト時にチェック
        protected virtual void OnPaste(System.EventArgs e)
        {
            //クリップボードのデータを取得
            object clip = Clipboard.GetDataObject().GetData(DataFormats.Text);
            // If the clipboard holds no text, nothing is pasted.
            if (clip == null)
                return;

            //一致するパターンを取得
            var regex = new Regex(_Mask);

            //文字数オーバーした時は、そこだけ許可する
            string clip_text = null;

            // The clipboard text is first cut to MaxLength characters.
            if (clip.ToString().Length >= this.MaxLength)
            {
                clip_text = clip.ToString().Substring(0, this.MaxLength);
            }
            else
            {
                clip_text = clip.ToString();
            }

            //各文字がパターンに一致するかチェック
            for (int n = 0; n < clip_text.Length; ++n)
            {
                string pastechar = clip_text.Substring(n, 1);
                if (pastechar != "\n" && pastechar != "\r" && !regex.IsMatch(pastechar))
                {
                    // A single disallowed character rejects the whole paste, and nothing is
                    // inserted.
                    return;
                }
            }

            var textLength = this.Text.Length;
            var selectedLength = this.SelectedText.Length;
            // Room is MaxLength minus the characters that remain once the selection is replaced.
            // For example, with MaxLength 10, text length 8 and 2 characters selected, room is 4,
            // so a 6-character paste inserts only its first 4.
            var room = this.MaxLength - (textLength - selectedLength);

            if (room >= clip_text.Length)
            {
                // Assigning SelectedText replaces the current selection, or inserts at the caret
                // when nothing is selected.
                this.SelectedText = clip_text;
            }
            else
            {
                this.SelectedText = clip_text.Substring(0, room);
            }
        }

        //*********************************************************************
        //リソースの後始末
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                // Only the container created in InitializeComponent is disposed here; the base
                // class handles the rest.
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        //*********************************************************************
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
