namespace dorlanix.Config
{
    using System;

    /// <summary>
    /// Keeps the position and size of a window or control, serialized as
    /// left,top,width,height.
    /// </summary>
    public class OldPosition
    {
        //Left position on the screen or size left
        private double left;
        //Top position on the screen or size to
        private double top;

        //Width of the window or control
        private double width;
        //Height of the window or control
        private double height;

        /// <summary>
        /// Default constructor used to set invalid positions
        /// </summary>
        public OldPosition()
        {
            // -1 in every field marks a position that was never saved, so callers can tell it
            // apart from a real one.
            this.left = -1;
            this.top = -1;
            this.width = -1;
            this.height = -1;
        }


        /// <summary>
        /// Constructor used to set old position
        /// </summary>
        /// <param name="strPosition"></param>
        public OldPosition(string strPosition)
        {
            // Expects exactly "left,top,width,height", for example "100,50,800,600". Fewer than
            // four parts throws IndexOutOfRangeException, a null string throws on Split, and a
            // non-numeric part throws FormatException.
            try
            {
                //strPosition is left,top,width,height
                string[] pos = strPosition.Split(new char[] { ',' }, 4);

                // Double.Parse uses the current culture, so the separators inside each number must
                // match the culture that ToString wrote them in.
                this.left = Double.Parse(pos[0]);
                this.top = Double.Parse(pos[1]);
                this.width = Double.Parse(pos[2]);
                this.height = Double.Parse(pos[3]);
            }
            catch
            {
                //If some exceptions, set it as not saved. 
                this.top = -1;
                // The fields are reset to -1 before the exception is rethrown, so the caller still
                // sees the failure.
                this.left = -1;
                this.width = -1;
                this.height = -1;
                throw;
            }
        }

        /// <summary>
        /// Constructor used to set the position to be saved
        /// </summary>
        /// <param name="left">position sets it to the left</param>
        /// <param name="top">position sets it to the top</param>
        /// <param name="width">size sets it to the width</param>
        /// <param name="height">size sets it to the height</param>
        public OldPosition(double left, double top, double width, double height)
        {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }



        /// <summary>
        /// Gets/sets the left of the window
        /// </summary>
        public double Left
        {
            get { return this.left; }
            set { this.left = value; }
        }

        /// <summary>
        /// Gets/Sets the top for the window
        /// </summary>
        public double Top
        {
            get { return this.top; }
            set { this.top = value; }
        }

        /// <summary>
        /// Gets/Sets the width for the window
        /// </summary>
        public double Width
        {
            get { return this.width; }
            set { this.width = value; }
        }


        /// <summary>
        /// Gets/Sets the height for the wndow 
        /// </summary>
        public double Height
        {
            get { return this.height; }
            set { this.height = value; }
        }


        /// <summary>
        /// Standard override of ToString() so we have a unique way to parse and serialize to the
        /// attribute in the profile data.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
                // The casts truncate toward zero, so 100.7 is written as 100 and -0.5 as 0. A
                // reparsed value can therefore differ from the live one by less than one unit.
                int inLeft = (int)left;
                int inTop = (int)top;

                int inWidth = (int)this.width;
                int inHeight = (int)this.height;

            // This string is the format the string constructor reads back, so the order of the
            // four values must stay the same as there.
            return (inLeft + "," + inTop + "," + inWidth + "," + inHeight);
        }

        private static OldPosition Parse(string format)
        {
            return new OldPosition(format);
        }

    }
}
