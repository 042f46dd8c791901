<?xml version="1.0" encoding="utf-8"?>
<!-- Queue.xml from version 1 to 2: the same items, marked version 2. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/*">
    <xsl:copy>
      <xsl:copy-of select="@*" />
      <xsl:attribute name="version">2</xsl:attribute>
      <xsl:copy-of select="node()" />
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
