<?xml version="1.0" encoding="utf-8"?>
<!-- Queue.xml from version 3 to 4: the same items, marked version 4. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/*">
    <xsl:copy>
      <xsl:copy-of select="@*" />
      <xsl:attribute name="version">4</xsl:attribute>
      <xsl:copy-of select="node()" />
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
