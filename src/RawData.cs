namespace RawData { }
